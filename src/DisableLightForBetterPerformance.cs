/*
 * Switches the Light on the same object on or off according to a three-tier graphics setting
 * (powerful, average, weak) stored in static flags shared by every instance. The flags are read
 * from PlayerPrefs once per run by the first instance to start. Each instance then applies its own
 * per-tier flags to its Light. The two toggle methods change the shared flags, update the checkbox
 * icons, save to PlayerPrefs and make every active instance re-apply its light state.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableLightForBetterPerformance : MonoBehaviour
{

    /// <summary>
    /// Per-tier switches that set whether this light stays on when that tier is selected.
    /// </summary>
    [SerializeField] private bool _worksOnPowerfulPC = true;
    [SerializeField] private bool _worksOnAveragePC;
    [SerializeField] private bool _worksOnWeakPC;

    [SerializeField] private Sprite _checkedIcon;
    [SerializeField] private Sprite _uncheckedIcon;
    
    [SerializeField] private Image _buttonImage;
    [SerializeField] private Image _buttonImageWeak;

    /// <summary>
    /// Static, so only the first instance to start reads PlayerPrefs and later ones reuse the
    /// shared values.
    /// </summary>
    private static bool _hasLoadedPerformanceSettings;
    public static bool _onlyHasAveragePC;
    public static bool _onlyHasWeakPC;

    void Start()
    {
        if (!_hasLoadedPerformanceSettings)
        {
            // GetInt returns 0 for a missing key, so on a first run both flags are false and the
            // powerful tier applies.
            _onlyHasAveragePC = PlayerPrefs.GetInt("Settings_onlyHasAveragePC") > 0;
            _onlyHasWeakPC = PlayerPrefs.GetInt("Settings_onlyHasWeakPC") > 0;
            _hasLoadedPerformanceSettings = true;
        }

        CheckIfLightIsOn();

        // Icons change only when both images are assigned; other instances only set their light.
        if (_buttonImage != null && _buttonImageWeak != null)
        {
            // The weak flag is checked first, so it wins if both flags were saved as true.
            if (_onlyHasWeakPC)
            {
                _buttonImage.sprite = _uncheckedIcon;
                _buttonImageWeak.sprite = _checkedIcon;
            }
            else if (_onlyHasAveragePC)
            {
                _buttonImage.sprite = _uncheckedIcon;
                _buttonImageWeak.sprite = _uncheckedIcon;
            }
            else
            {
                _buttonImage.sprite = _checkedIcon;
                _buttonImageWeak.sprite = _uncheckedIcon;
            }
        }
    }

    public void CheckIfLightIsOn()
    {
        // Neither flag means the powerful tier. Average is tested before weak, so average decides
        // if both are true.
        if (!_onlyHasAveragePC && !_onlyHasWeakPC)
        {
            if (!_worksOnPowerfulPC)
            {
                DisableLight();
            }
            else
            {
                EnableLight();
            }
        }
        else
        {
            if (_onlyHasAveragePC)
            {
                if (!_worksOnAveragePC)
                {
                    DisableLight();
                }
                else
                {
                    EnableLight();
                }
            }else if (_onlyHasWeakPC)
            {
                if (!_worksOnWeakPC)
                {
                    DisableLight();
                }
                else
                {
                    EnableLight();
                }
            }
            
        }
    }

    public void DisableLight()
    {
        // Objects without a Light component are left unchanged.
        if (GetComponent<Light>() != null)
        {
            GetComponent<Light>().enabled = false;
        }
    }
    public void EnableLight()
    {
        if (GetComponent<Light>() != null)
        {
            GetComponent<Light>().enabled = true;
        }
    }

    public void SetPerformance()
    {
        // Trace: powerful goes to average and average goes back to powerful; from weak, both flags
        // end false, which means powerful.
        if (_onlyHasWeakPC)
        {
            _onlyHasAveragePC = false;
        }
        else
        {
            _onlyHasAveragePC = !_onlyHasAveragePC;
        }
        _onlyHasWeakPC = false;
        
        // When average ends up true the weak flag is already false, and the weak icon is left as
        // it was.
        if (!_onlyHasAveragePC)
        {
            if (_buttonImageWeak != null)
            {
                _buttonImageWeak.sprite = _uncheckedIcon;
            }
            
        }
        
        if (_onlyHasAveragePC)
        {
            if (_buttonImage != null)
            {
                _buttonImage.sprite = _uncheckedIcon;
            }
        }
        else
        {
            if (_buttonImage != null)
            {
                _buttonImage.sprite = _checkedIcon;
            }
        }
        
        // Flags are stored as 1 or 0 to match the "> 0" test in Start, and Save writes them at
        // once.
        PlayerPrefs.SetInt("Settings_onlyHasAveragePC", _onlyHasAveragePC == true ? 1 : 0);
        PlayerPrefs.SetInt("Settings_onlyHasWeakPC", _onlyHasWeakPC == true ? 1 : 0);
        PlayerPrefs.Save();
        
        // Instances on inactive objects are not returned here and keep their current light state.
        DisableLightForBetterPerformance[] allLights = FindObjectsOfType<DisableLightForBetterPerformance>();
        foreach (DisableLightForBetterPerformance light in allLights)
        {
            light.CheckIfLightIsOn();
        }
    }
    public void SetPerformanceWeak()
    {
         // Trace: turning weak on clears average; turning weak off sets average, so leaving weak
         // drops to the average tier, not powerful.
         _onlyHasWeakPC = !_onlyHasWeakPC;
        if (_onlyHasWeakPC)
        {
            _onlyHasAveragePC = false;
        }
        else
        {
            _onlyHasAveragePC = true;
        }
        
        // Both results are the weak or the average tier, so the powerful icon is always unchecked
        // here.
        if (_buttonImage != null)
        {
            _buttonImage.sprite = _uncheckedIcon;
        }

        if (_onlyHasWeakPC)
        {
            if (_buttonImageWeak != null)
            {
                _buttonImageWeak.sprite = _checkedIcon;
            }
            
        }
        else
        {
            if (_buttonImageWeak != null)
            {
                _buttonImageWeak.sprite = _uncheckedIcon;
            }
        }
        
        PlayerPrefs.SetInt("Settings_onlyHasAveragePC", _onlyHasAveragePC == true ? 1 : 0);
        PlayerPrefs.SetInt("Settings_onlyHasWeakPC", _onlyHasWeakPC == true ? 1 : 0);
        PlayerPrefs.Save();
        
        DisableLightForBetterPerformance[] allLights = FindObjectsOfType<DisableLightForBetterPerformance>();
        foreach (DisableLightForBetterPerformance light in allLights)
        {
            light.CheckIfLightIsOn();
        }
    }
}
