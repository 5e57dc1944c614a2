/*
 * Plays the exit animation after an archetype is picked, then loads the next scene.
 * StartTransition shows the thumb screen and launches the character's waist upward. Each Update
 * then counts down _transitionDelay, fades the music, grows the mask sphere and pulls the
 * character back down. When the delay runs out the loading text appears. On the next frame the
 * Has_Been_Through_Nightmare PlayerPrefs flag picks the scene: gameplay above 0, nightmare
 * otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ArchetypeScreenTransition : MonoBehaviour
{

	private bool _transitioning = false;

	[SerializeField]
	GameObject _thumbScreen = null;

	[SerializeField]
	GameObject _loadingText = null;

	[SerializeField]
	private float _transitionDelay = 2f;

	[SerializeField]
	private Transform _maskSphereTransform = null;

	[SerializeField]
	private Transform _characterWaist = null;


	[SerializeField]
	private AudioSource _music;

	[SerializeField]
	private Rigidbody[] _characterArms;
	private float _characterYSpeed;
	private Vector3 _waistPosition;

	[SerializeField]
	private SceneReference _nightmareScene;
	
	[SerializeField]
	private SceneReference _gameplayScene;

	[SerializeField]
	private GameObject _waveObject = null;

	private int _frameCount;
	private float _growSpeed;

	private void Awake()
	{
		_thumbScreen.SetActive(false);
		_maskSphereTransform.gameObject.SetActive(false);
		_loadingText.SetActive(false);
	}

	public void StartTransition()
	{
		_transitioning = true;
		_thumbScreen.SetActive(true);
		_waistPosition = _characterWaist.transform.position;
		_characterYSpeed = 5.2f;	

		Destroy(_waveObject);
		_characterWaist.GetComponent<Rigidbody>().isKinematic = false;
		_characterWaist.GetComponent<Rigidbody>().velocity = _characterYSpeed * Vector3.up;
	}

	void Update()
	{
		// Checked before the countdown, so the frame that first reaches zero only shows the
		// loading text and the load comes a frame later.
		if(_transitioning && _transitionDelay <= 0)
		{

			if(PlayerPrefs.GetInt("Has_Been_Through_Nightmare") > 0)
			{
				_gameplayScene.Load(LoadSceneMode.Single);
			}
			else
			{
				_nightmareScene.Load(LoadSceneMode.Single);
			}
			
			return;
		}

		if(_transitioning)
		{
			_transitionDelay -= Time.deltaTime;

			if(_transitionDelay <= 0)
			{
				_loadingText.SetActive(true);
			}

			_music.volume = Mathf.MoveTowards(_music.volume, 0, Time.deltaTime * 0.14f);

			_frameCount++;

			// The sphere appears on the second transition frame at scale 0.002. Its step per
			// second is 1 plus a speed rising by 8 each second, so it accelerates toward (5, 5,
			// 0.1).
			if(_frameCount > 1)
			{
				if (!_maskSphereTransform.gameObject.activeSelf)
				{
					_maskSphereTransform.gameObject.SetActive(true);
					_maskSphereTransform.localScale = Vector3.one * 0.002f;
				}
				
				_growSpeed += Time.deltaTime * 8f;
				
				_maskSphereTransform.localScale = Vector3.MoveTowards(_maskSphereTransform.localScale, new Vector3(5, 5, 0.1f), Time.deltaTime * (1f + _growSpeed));
				_maskSphereTransform.localScale = Vector3.Lerp(_maskSphereTransform.localScale, new Vector3(5, 5, 0.1f), Time.deltaTime * 0.05f);
			}

			if (_characterWaist.transform.position.y > _waistPosition.y - 4f)
			{

				for (int i = 0; i < _characterArms.Length; i++)
				{
					_characterArms[i].AddForceAtPosition(Vector3.up * -_characterYSpeed * Time.deltaTime * 40f, _characterArms[i].transform.TransformPoint(Vector3.up * 0.4f), ForceMode.VelocityChange);
				}

				// Starting at 5.2 upward and losing 20 per second, the waist turns down after 0.26
				// seconds. Velocity stops being set once it is 4 units below its start.
				_characterYSpeed -= 20f * Time.deltaTime;
				
				_characterWaist.GetComponent<Rigidbody>().velocity = Vector3.up * _characterYSpeed;
			}
		}
	}
}
