/*
 * Cross-fades sky sprites, ambient occlusion, lighting, fog, clouds, lights and post-processing
 * from one ColorsProfile to another over about three seconds. Update polls the hero's floor and
 * starts a transition when a higher floor has a different profile. While a transition runs, each
 * frame passes the blend amount to the ColorsProfile helpers and shifts volume weights. At 1 the
 * target becomes the base.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class ColorsController : SingletonBehaviour<ColorsController>
{
	private bool _transitioning = false;
	private float _timeBlendSpeed = 0.334f;
	private float _timeBlendAmount = 0;
	[SerializeField]
	private ColorsProfile _baseProfile;
	[SerializeField]
	private ColorsProfile _blendProfile;

	[SerializeField]
	private SpriteRenderer[] _skyTop;
	[SerializeField]
	private SpriteRenderer[] _skyBottom;
	[SerializeField]
	private SSSAO.SimpleScreenSpaceAmbientOcclusion _ambientOcclusion;

	[SerializeField]
	private GameObject _cloudHolder;
	private Renderer[] _cloudRenderers;

	[SerializeField]
	private GameObject _stormSystem;
	[SerializeField]
	private ParticleSystem _rainParticles;

	private Material _cloudMaterial;

	[SerializeField]
	private Light _cloudUnderLight;

	[SerializeField]
	private Light _sunLightAtTop;

	/// <summary>
	/// Starts below any floor so the first floor with a profile triggers; after that only floors
	/// above the last transition trigger, so going back down never changes the colours.
	/// </summary>
	private int _lastTransitionFloorNumber = -100;
	private Camera _mainCamera;

	[SerializeField]
	private PostProcessVolume _baseGlobalVolume;
	private PostProcessVolume _blendGlobalVolume;
	[SerializeField]
	private List<PostProcessVolume> _volumesInLevel = new List<PostProcessVolume>();

	private void Start() {
		_mainCamera = Camera.main;
		if (_baseGlobalVolume == null) {
			// Volumes created here are global and start at weight 0, so they have no effect until
			// a profile that overrides post-processing is assigned.
			_baseGlobalVolume = _mainCamera.gameObject.AddComponent<PostProcessVolume>();
			_baseGlobalVolume.isGlobal = true;
			_baseGlobalVolume.weight = 0;
		}

		_blendGlobalVolume = _mainCamera.gameObject.AddComponent<PostProcessVolume>();
		_blendGlobalVolume.isGlobal = true;
		_blendGlobalVolume.weight = 0;

		_cloudRenderers = _cloudHolder.GetComponentsInChildren<Renderer>();
		// Every cloud renderer shares one copy of the first renderer's material, so blending edits
		// this copy and not the material asset; at least one renderer must exist.
		_cloudMaterial = new Material(_cloudRenderers[0].sharedMaterial);

		foreach (var cloudRenderer in _cloudRenderers) {
			cloudRenderer.sharedMaterial = _cloudMaterial;
		}


		if (_baseProfile.activateStorm) {
			_rainParticles.Play();
		}

		_volumesInLevel.AddRange(GameObject.FindObjectsOfType<PostProcessVolume>());
		// Walks backwards so RemoveAt does not skip entries; removing global volumes also drops
		// the volumes created on the camera above, which leaves only local level volumes.
		for (int i = _volumesInLevel.Count - 1; i >= 0; i--) {
			if (_volumesInLevel[i].isGlobal) {
				_volumesInLevel.RemoveAt(i);
			}
		}
		Debug.Log("_volumesInLevel " + _volumesInLevel.Count);
	}

	private void Update() {
		if (_transitioning) {
			_timeBlendAmount += Time.deltaTime * _timeBlendSpeed;
			if (_timeBlendAmount >= 1) {
				// Clamping to 1 makes the last frame apply the target profile exactly before the
				// transition ends.
				_timeBlendAmount = 1;
				_transitioning = false;
			}
			ColorsProfile.AssignSkyColors(_baseProfile, _blendProfile, _timeBlendAmount, _skyTop, _skyBottom);
			ColorsProfile.AssignAmbientOcclusion(_baseProfile, _blendProfile, _timeBlendAmount, _ambientOcclusion);
			ColorsProfile.AssignLightingAndFog(_baseProfile, _blendProfile, _timeBlendAmount);
			ColorsProfile.AssignCloudMaterial(_baseProfile, _blendProfile, _timeBlendAmount, _cloudMaterial);
			ColorsProfile.AssignCloudUnderLight(_baseProfile, _blendProfile, _timeBlendAmount, _cloudUnderLight);
			ColorsProfile.AssignSunLightColors(_baseProfile, _blendProfile, _timeBlendAmount, _sunLightAtTop);

			if (_baseProfile.overridePostProcessing) {
				_baseGlobalVolume.weight = 1 - _timeBlendAmount;
			}
			if (_blendProfile.overridePostProcessing) {
				_blendGlobalVolume.weight = _timeBlendAmount;
			}

			// Local volumes fade out as an overriding profile comes in, stay off when both
			// profiles override, and fade back in when leaving an override; when neither overrides
			// they are left alone.
			if (!_baseProfile.overridePostProcessing && _blendProfile.overridePostProcessing) {
				foreach (var volume in _volumesInLevel) {
					volume.weight = 1 - _timeBlendAmount;
				}
			}

			if (_baseProfile.overridePostProcessing && _blendProfile.overridePostProcessing) {
				foreach (var volume in _volumesInLevel) {
					volume.weight = 0;
				}
			}

			if (_baseProfile.overridePostProcessing && !_blendProfile.overridePostProcessing) {
				foreach (var volume in _volumesInLevel) {
					volume.weight = _timeBlendAmount;
				}
			}

			if (!_transitioning) {
				_baseProfile = _blendProfile;
			}
		}

		if (!_transitioning) {
			var hero = UnitManager.Instance.GetHero();
			if (hero != null) {
				var floorNumber = hero.Floor;
				var floor = LevelGenerator.Instance.GetFloor(floorNumber);
				if (floor != null && floor.FloorInfo.colorProfile != null && floor.FloorInfo.colorProfile != _baseProfile) {
					if (floor.FloorNumber > _lastTransitionFloorNumber) {
						_lastTransitionFloorNumber = floor.FloorNumber;
						Debug.Log("Transition to floor color profile " + floor.FloorInfo.colorProfile.name);
						StartTransition(floor.FloorInfo.colorProfile);
					}
				}
			}
		}
	}

	public void StartTransition(ColorsProfile newProfile) {
		// Calling this during a transition restarts the blend at zero from the old base profile
		// and drops the partly reached target.
		StartTransition(_baseProfile, newProfile);
	}

	private void StartTransition(ColorsProfile baseProfile, ColorsProfile blendProfile) {
		_transitioning = true;
		_timeBlendAmount = 0;
		_baseProfile = baseProfile;
		_blendProfile = blendProfile;

		// Storm and rain switch at the start of a transition instead of blending.
		_stormSystem.SetActive(_blendProfile.activateStorm);
		if (_blendProfile.activateStorm) {
			_rainParticles.Play();
		}
		else {
			_rainParticles.Stop();
		}
		if (baseProfile.overridePostProcessing) {
			_baseGlobalVolume.profile = _baseProfile.overridePostProcessingProfile;
			_baseGlobalVolume.weight = 1;
		}
		if (_blendProfile.overridePostProcessing) {
			_blendGlobalVolume.profile = _blendProfile.overridePostProcessingProfile;
			_blendGlobalVolume.weight = 0;
		}
	}
}
