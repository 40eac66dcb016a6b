using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Lives on the GameManager object. Passes on the button events MyButton reports, a touch on the
/// screen away from the buttons (onScreenTouch), and the hardware back key, which goes to the
/// popup in front, or to the current screen when no popup is open.
/// </summary>
public class UserInputManager : MonoBehaviour
{
	public delegate void ScreenTouch(Vector2 position);

	public static event ButtonDown onButtonDown;
	public static event ButtonUp onButtonUp;
	public static event ButtonHover onButtonHover;
	public static event ButtonHoverExit onButtonHoverExit;

	/// <summary>
	/// A press on the screen that is not on a button. The position is the screen point seen through
	/// the camera given to SetInputCamera, or the screen point itself when there is none.
	/// </summary>
	public static event ScreenTouch onScreenTouch;

	private static Camera inputCamera;

	public static void SetInputCamera(Camera camera)
	{
		inputCamera = camera;
	}

	public static void TriggerButtonDownEvent(GameObject button)
	{
		if (onButtonDown != null)
		{
			onButtonDown(button);
		}
	}

	public static void TriggerButtonUpEvent(GameObject button)
	{
		if (onButtonUp != null)
		{
			onButtonUp(button);
		}
	}

	public static void TriggerButtonHoverEvent(GameObject button, int fingerId)
	{
		if (onButtonHover != null)
		{
			onButtonHover(button, fingerId);
		}
	}

	public static void TriggerButtonHoverExitEvent(GameObject button)
	{
		if (onButtonHoverExit != null)
		{
			onButtonHoverExit(button);
		}
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
		{
			Vector2 position = Input.mousePosition;
			if (inputCamera != null)
			{
				position = GeneralFunctions.ScreenToWorld(position, inputCamera);
			}

			if (onScreenTouch != null)
			{
				onScreenTouch(position);
			}
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			BackKeyPressed();
		}
	}

	/// <summary>
	/// The popup in front takes the key whenever a popup is open, even if it ignores it; the
	/// current screen gets it otherwise.
	/// </summary>
	private void BackKeyPressed()
	{
		GenericPopup popup = GenericPopup.FrontPopup();
		if (popup != null)
		{
			popup.BackKeyPressed();
			return;
		}

		GameObject currentInterface = GameManager.Instance.AssetsLoader.currentInterface;
		if (currentInterface != null)
		{
			currentInterface.GetComponent<GenericInterfaceController>().BackKeyPressed();
		}
	}

	/// <summary>
	/// Which object a screen or popup (receiver) gets for a pressed button, or null when the
	/// button is not its own. A button belongs to the nearest screen or popup above it, so the
	/// buttons of a menu TopBar hosts are the menu's, not TopBar's. A button outside every screen
	/// and popup (the copy of a button TutorialManager puts over its dimmed background) counts as
	/// a press on the original of that name, which is handed over in its place.
	/// </summary>
	internal static GameObject OwnButton(MonoBehaviour receiver, GameObject button)
	{
		MonoBehaviour owner = Owner(button.transform);
		if (owner == receiver)
		{
			return button;
		}
		if (owner == null)
		{
			return FindOwnObject(receiver.transform, button.name);
		}
		return null;
	}

	private static MonoBehaviour Owner(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			MonoBehaviour owner = t.GetComponent<GenericInterfaceController>();
			if (owner == null)
			{
				owner = t.GetComponent<GenericPopup>();
			}
			if (owner != null)
			{
				return owner;
			}
		}
		return null;
	}

	/// <summary>
	/// Searches below t for an object of that name, leaving out screens and popups nested below.
	/// </summary>
	private static GameObject FindOwnObject(Transform t, string name)
	{
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (child.GetComponent<GenericInterfaceController>() != null || child.GetComponent<GenericPopup>() != null)
			{
				continue;
			}
			if (child.name == name)
			{
				return child.gameObject;
			}
			GameObject found = FindOwnObject(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
