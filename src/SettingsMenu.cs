/*
 * Fills a dropdown with the screen's supported resolutions and selects the current one. It applies
 * that resolution and forces fullscreen at start. Toolbar callbacks toggle fullscreen with a
 * checkbox icon and apply the resolution chosen in the dropdown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class SettingsMenu : MonoBehaviour
{
    Resolution[] resolutions;
    /// <summary>
    /// Starts true, and Start applies it, so the game enters fullscreen when this menu starts.
    /// </summary>
    private bool _isFullScreen = true;
    [SerializeField] private Sprite _checkedIcon;
    [SerializeField] private Sprite _uncheckedIcon;
    [SerializeField] private Image _buttonImage;

    public TMP_Dropdown resolutionDropDown;
    void Start()
    {
        resolutions = Screen.resolutions;

        resolutionDropDown.ClearOptions();
        List<string> Options = new List<string>();
        int currentRes = 0;
        // Options are added in the same order as resolutions, so a dropdown index is also an index
        // into the array.
        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].width.ToString() + " x " + resolutions[i].height.ToString();
            Options.Add(option);
            // If the same size appears more than once in the list, the last match is the one
            // selected.
            if (resolutions[i].width == Screen.currentResolution.width)
            {
                if (resolutions[i].height == Screen.currentResolution.height)
                {
                    currentRes = i;
                }
            }


        }
        resolutionDropDown.AddOptions(Options);
        resolutionDropDown.value = currentRes;
        resolutionDropDown.RefreshShownValue();
        SetResolution(currentRes);
        Screen.fullScreen = _isFullScreen;
        
    }

    void Update()
    {
        
    }
    public void SetFullScreen()
    {
        _isFullScreen = !_isFullScreen;

        if (_isFullScreen)
        {
            _buttonImage.sprite = _checkedIcon;
        }
        else
        {
            _buttonImage.sprite = _uncheckedIcon;
        }

        Screen.fullScreen = _isFullScreen;
        Debug.Log(_isFullScreen);
    }
    public void SetResolution(int indexValue)
    {
        Debug.Log(resolutionDropDown.value);
        // Reads the dropdown value rather than indexValue, so it applies whatever the dropdown
        // shows.
        Resolution resolution = resolutions[resolutionDropDown.value];
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
        // Every resolution change also sets quality level 0.
        QualitySettings.SetQualityLevel(0);
    }
    
}
