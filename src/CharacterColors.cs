/*
 * Tints a unit by faction and animates the emission colour of its meshes when it is charged, hit
 * and killed. Awake picks the faction's colour and three materials through AssignColors, then
 * gives every child mesh a material by tag: "Decoration" meshes get the tie material, "Weapon"
 * meshes the weapon material, untagged meshes the body material, and "Ignore" meshes are left
 * alone. GrowBrighter, Flash and Fade only set the shared counters and flags. Update does the
 * per-frame blending from those counters and flags. Fading takes priority over growing brighter,
 * and growing brighter over a decaying flash.
 */
using UnityEngine;

public class CharacterColors : MonoBehaviour
{
    [SerializeField]
    Color _enemyColor = Color.red;
    [SerializeField]
    Color _heroColor = Color.blue;
    [SerializeField]
    Color _neutralColor = Color.grey;
    [SerializeField]
    Color _emmissiveColor = Color.red;
    [SerializeField]
    Color _tieEmmissiveColor = Color.red;
    [SerializeField]
    Color _weaponEmmissiveColor = Color.red;
    [SerializeField]
    float _flashDuration = 0.2f;

    /// <summary>
    /// Rises towards _flashDuration while growing brighter and falls back towards zero after a hit.
    /// It uses unscaled time, so flashes still play when timeScale is zero.
    /// </summary>
    float _flashCounter = 0f; //counter for flashing on hit

    bool _fading = false;
    float _fadeCounter; //counter for fading dead units

    Unit _unit;

    [SerializeField]
    Material _enemyMaterial;
    [SerializeField]
    Material _neutralMaterial;
    [SerializeField]
    Material _heroMaterial;
    [SerializeField]
    Material _heroTieMaterial;
    [SerializeField]
    Material _neutralTieMaterial;
    [SerializeField]
    Material _enemyTieMaterial;
    [SerializeField]
    Material _heroWeaponMaterial;
    [SerializeField]
    Material _neutralWeaponMaterial;
    [SerializeField]
    Material _enemyWeaponMaterial;

    Color _color;
    Material _material;
    Material _tieMaterial;
    Material _weaponMaterial;

    MeshRenderer[] meshRenderers;

    bool _growingBrighter;
    /// <summary>
    /// Set by Update six seconds after Fade is called, for other code to poll.
    /// </summary>
    public bool finishedFading = false;

    void Awake()
    {
        _unit = GetComponent<Unit>();
        // Runs before the renderers are walked, because the loops below read the materials it
        // chooses.
        AssignColors(_unit);

        foreach (SpriteRenderer renderer in GetComponentsInChildren<SpriteRenderer>())
        {
            renderer.color = _color;
        }

        meshRenderers = GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            if (meshRenderer.gameObject.CompareTag("Ignore"))
            {
                continue;
            }

            else if (meshRenderer.gameObject.CompareTag("Decoration"))
            {
                meshRenderer.sharedMaterial = _tieMaterial;
            }
            else if (meshRenderer.gameObject.CompareTag("Weapon"))
            {
                meshRenderer.sharedMaterial = _weaponMaterial;
            }
            else
            {
                meshRenderer.sharedMaterial = _material;
            }
        }
    }

    /// <summary>
    /// Hero is the default, so any faction other than Enemy or Neutral gets hero colours. The base
    /// emission colours are read from the shared materials, and every blend in Update starts from
    /// them.
    /// </summary>
    public void AssignColors(Unit unit)
    {
        _color = _heroColor;
        _material = _heroMaterial;
        _tieMaterial = _heroTieMaterial;
        _weaponMaterial = _heroWeaponMaterial;

        if (unit.Faction == FactionType.Enemy)
        {
            _color = _enemyColor;
            _material = _enemyMaterial;
            _tieMaterial = _enemyTieMaterial;
            _weaponMaterial = _enemyWeaponMaterial;
        }
        else if (unit.Faction == FactionType.Neutral)
        {
            _color = _neutralColor;
            _material = _neutralMaterial;
            _tieMaterial = _neutralTieMaterial;
            _weaponMaterial = _neutralWeaponMaterial;
        }

        _emmissiveColor = _material.GetColor("_EmissionColor");
        _tieEmmissiveColor = _tieMaterial.GetColor("_EmissionColor");
        _weaponEmmissiveColor = _weaponMaterial.GetColor("_EmissionColor");
    }

    void Update()
    {
        if (_fading)
        {
            _fadeCounter += Time.deltaTime;

            // The fade reaches full length after 4 seconds of scaled time.
            float t = Mathf.Clamp01(_fadeCounter / 4f);

            foreach (MeshRenderer meshRenderer in meshRenderers)
            {
                if (meshRenderer.gameObject.CompareTag("Ignore"))
                {
                    continue;
                }

                if (meshRenderer.gameObject.CompareTag("Decoration"))
                {
                    // The extra 0.2 starts the blend 20% of the way to the grey. Color.Lerp clamps
                    // its parameter, so the grey is reached at t = 0.8, which is 3.2 s in. Writing
                    // through .material gives each renderer its own material copy, so the shared
                    // material stays unchanged.
                    meshRenderer.material.SetColor("_EmissionColor", Color.Lerp(_tieEmmissiveColor, new Color(0.16f, 0.165f, 0.185f), t + 0.2f));
                }
                else if (meshRenderer.gameObject.CompareTag("Weapon"))
                {
                    meshRenderer.material.SetColor("_EmissionColor", Color.Lerp(_weaponEmmissiveColor, new Color(0.16f, 0.165f, 0.185f), t + 0.2f));
                }
                else
                {
                    meshRenderer.material.SetColor("_EmissionColor", Color.Lerp(_emmissiveColor, new Color(0.16f, 0.165f, 0.185f), t + 0.2f));
                }
            }

            // The flag is raised two seconds after the grey is fully reached.
            if (_fadeCounter >= 4f + 2f)
            {
                finishedFading = true;
            }
        }
        else if (_growingBrighter)
        {
            // Example: with a duration of 0.2 s, 0.1 s after GrowBrighter t is 0.5, so the body
            // emission sits halfway to 1.3x white. Decoration and Weapon meshes are skipped.
            _flashCounter = Mathf.Min(_flashCounter + Time.unscaledDeltaTime, _flashDuration);
            float t = Mathf.Clamp01(_flashCounter / _flashDuration);
            if (t > 0)
            {
                foreach (MeshRenderer meshRenderer in meshRenderers)
                {
                    if (meshRenderer.gameObject.CompareTag("Ignore")
                        || meshRenderer.gameObject.CompareTag("Decoration")
                        || meshRenderer.gameObject.CompareTag("Weapon"))
                    {
                        continue;
                    }

                    meshRenderer.material.SetColor("_EmissionColor", Color.Lerp(_emmissiveColor, Color.white * 1.3f, t));
                }
            }
        }
        else if (_flashCounter > 0)
        {
            // While a hero's combo multiplier is above 1, the counter cannot drop below half the
            // duration. The body therefore holds at least a half blend toward the bright blue. The
            // early return means the restore branch is never reached while this holds.
            if (_unit.Faction == FactionType.Hero && SingletonBehaviour<ComboCounter>.HasInstance && SingletonBehaviour<ComboCounter>.Instance.GetDamageMultiplier() > 1)
            {
                _flashCounter = Mathf.Clamp(_flashCounter - Time.unscaledDeltaTime, _flashDuration * 0.5f, _flashDuration);
                float t = Mathf.Clamp01(_flashCounter / _flashDuration);

                foreach (MeshRenderer meshRenderer in meshRenderers)
                {
                    if (meshRenderer.gameObject.CompareTag("Ignore")
                        || meshRenderer.gameObject.CompareTag("Decoration")
                        || meshRenderer.gameObject.CompareTag("Weapon"))
                    {
                        continue;
                    }

                    meshRenderer.material.SetColor("_EmissionColor", Color.Lerp(_emmissiveColor, new Color(0.2f, 0.4f, 1f) * 2.4f, t));
                }

                return;
            }

            // The ordinary hit decay takes the emission from its value at _flashDuration back to
            // the base colour over _flashDuration of unscaled time.
            _flashCounter -= Time.unscaledDeltaTime;
            float t1 = Mathf.Clamp01(_flashCounter / _flashDuration);
            if (t1 > 0)
            {
                foreach (MeshRenderer meshRenderer in meshRenderers)
                {
                    if (meshRenderer.gameObject.CompareTag("Ignore")
                        || meshRenderer.gameObject.CompareTag("Decoration")
                        || meshRenderer.gameObject.CompareTag("Weapon"))
                    {
                        continue;
                    }

                    meshRenderer.material.SetColor("_EmissionColor", Color.Lerp(_emmissiveColor, Color.white * 1.3f, t1));
                }
            }
            else
            {
                // Once the flash is over, the shared materials are put back on the body and
                // Decoration meshes, which drops the per-renderer copies made by .material. Weapon
                // meshes are not reassigned here.
                foreach (MeshRenderer meshRenderer in meshRenderers)
                {
                    if (meshRenderer.gameObject.CompareTag("Ignore"))
                    {
                        continue;
                    }

                    if (meshRenderer.gameObject.CompareTag("Decoration"))
                    {
                        meshRenderer.sharedMaterial = _tieMaterial;
                    }
                    else if (!meshRenderer.gameObject.CompareTag("Weapon"))
                    {
                        meshRenderer.sharedMaterial = _material;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Restarts the charge from zero. Update then raises the glow each frame until Flash or Fade
    /// clears the flag.
    /// </summary>
    public void GrowBrighter()
    {
        _flashCounter = 0f;
        _growingBrighter = true;
    }

    /// <summary>
    /// If the counter is already at _flashDuration, for example after a full GrowBrighter, nothing
    /// is written here. Update begins decaying on its next frame because the flag is now cleared.
    /// Otherwise the body jumps straight to full brightness and the counter is set so that the
    /// decay runs for the whole duration.
    /// </summary>
    public void Flash()
    {
        _growingBrighter = false;
        if (_flashCounter < _flashDuration)
        {
            foreach (MeshRenderer meshRenderer in meshRenderers)
            {
                if (meshRenderer.gameObject.CompareTag("Ignore") || meshRenderer.gameObject.CompareTag("Decoration") || meshRenderer.gameObject.CompareTag("Weapon"))
                {
                    continue;
                }
                meshRenderer.material.SetColor("_EmissionColor", Color.white * 1.3f);
            }

            _flashCounter = _flashDuration;
        }
    }

    /// <summary>
    /// Clearing _growingBrighter is not needed for Update's ordering, since fading is checked
    /// first, but it stops a later Flash from seeing a stale charge state.
    /// </summary>
    public void Fade()
    {
        _growingBrighter = false;
        _fading = true;
    }

    /// <summary>
    /// Applies this unit's faction materials to another object's hierarchy with the same tag rules
    /// as Awake. It depends on AssignColors having already chosen the materials.
    /// </summary>
    public void SetupColors(GameObject target)
    {
        MeshRenderer[] meshes = target.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer meshRenderer in meshes)
        {
            if (meshRenderer.gameObject.CompareTag("Ignore"))
            {
                continue;
            }

            else if (meshRenderer.gameObject.CompareTag("Decoration"))
            {
                meshRenderer.sharedMaterial = _tieMaterial;
            }
            else if (meshRenderer.gameObject.CompareTag("Weapon"))
            {
                meshRenderer.sharedMaterial = _weaponMaterial;
            }
            else
            {
                meshRenderer.sharedMaterial = _material;
            }
        }
    }

}
