/*
 * Debug keys. K adds 20 experience at any time; the other keys need the editor or a held Left
 * Control. L grants a promotion. Semicolon and quote call ToggleMenu(false), mark the menu open,
 * slow time to 0.02 and show the upgrade screen in the Swap or Purge state.
 */
using UnityEngine;

public class TestXP : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.K))
		{
			Experience.Instance.AddExperience(20);
		}

		if (Application.isEditor || Input.GetKey(KeyCode.LeftControl))
		{
			if (Input.GetKeyDown(KeyCode.L))
			{
				PauseMenuContoller.Instance.ToggleMenu(false);
				Experience.Instance.ReceivePromotion(true);
			}

			if (Input.GetKeyDown(KeyCode.Semicolon))
			{
				PauseMenuContoller.Instance.ToggleMenu(false);
				TimeManager.Instance.LerpTimeScaleTo(0.02f);
				PauseMenuContoller.Instance.isMenuOpen = true;
				UpgradeManager.Instance.upgradeScreenStates = UpgradeScreenStates.Swap;
				UpgradeManager.Instance.MoveUp(0);
			}

			if (Input.GetKeyDown(KeyCode.Quote))
			{
				PauseMenuContoller.Instance.ToggleMenu(false);
				TimeManager.Instance.LerpTimeScaleTo(0.02f);
				PauseMenuContoller.Instance.isMenuOpen = true;
				UpgradeManager.Instance.upgradeScreenStates = UpgradeScreenStates.Purge;
				UpgradeManager.Instance.MoveUp(0);
			}
		}
	}
}
