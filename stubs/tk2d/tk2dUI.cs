// Stand-in for the 2D toolkit's UI (tk2dUIItem, tk2dUIDragItem, tk2dUISoundItem, tk2dUIManager),
// not the toolkit. Nothing polls input: the host drives the items.
//   press:   item.SimulateDown()         -> OnDown + SendMessageOnDownMethodName
//   release: item.SimulateUpAndClick()   -> (released over the item) up message, OnClick, OnRelease + messages
//            item.Release()              -> (released elsewhere / cancelled) OnRelease + message only
//   A press or release of an item also reaches its parent item (the nearest tk2dUIItem above it,
//   found by UpdateParent), child first. Disabled or inactive items take no press.
//   drag:    while its item is pressed, dragItem.DragBy(worldDelta) moves the drag item's transform.
// Messages go to sendMessageTarget by GameObject.SendMessage(name, item, DontRequireReceiver).
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "";
	public string SendMessageOnUpMethodName = "";
	public string SendMessageOnClickMethodName = "";
	public string SendMessageOnReleaseMethodName = "";

	public event System.Action OnDown;
	public event System.Action OnClick;
	public event System.Action OnRelease;

	private tk2dUIItem parentUIItem;
	private bool isPressed;

	protected void Start()
	{
		UpdateParent();
	}

	/// Finds the nearest item above this one in the hierarchy; presses are passed on to it.
	public void UpdateParent()
	{
		parentUIItem = null;
		for (Transform t = transform.parent; t != null && parentUIItem == null; t = t.parent)
		{
			parentUIItem = t.GetComponent<tk2dUIItem>();
		}
	}

	public void SimulateDown()
	{
		if (isPressed || !enabled || !gameObject.activeInHierarchy)
		{
			return;
		}
		isPressed = true;
		Send(OnDown, SendMessageOnDownMethodName);
		if (parentUIItem != null)
		{
			parentUIItem.SimulateDown();
		}
	}

	public void SimulateUpAndClick()
	{
		EndPress(true);
	}

	public void Release()
	{
		EndPress(false);
	}

	private void EndPress(bool overItem)
	{
		if (!isPressed)
		{
			return;
		}
		isPressed = false;
		if (overItem)
		{
			Send(null, SendMessageOnUpMethodName);
			Send(OnClick, SendMessageOnClickMethodName);
		}
		Send(OnRelease, SendMessageOnReleaseMethodName);
		if (parentUIItem != null)
		{
			parentUIItem.EndPress(overItem);
		}
	}

	private void Send(System.Action handlers, string methodName)
	{
		if (handlers != null)
		{
			handlers();
		}
		if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
		{
			sendMessageTarget.SendMessage(methodName, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// Follows the press of its uiItem (default: the item on its own object).
public class tk2dUIDragItem : MonoBehaviour
{
	public tk2dUIItem uiItem;
	private bool isDragging;

	protected void Start()
	{
		if (uiItem == null)
		{
			uiItem = GetComponent<tk2dUIItem>();
		}
		uiItem.OnDown += ButtonDown;
		uiItem.OnRelease += ButtonRelease;
	}

	protected void OnDisable()
	{
		isDragging = false;
	}

	public void ButtonDown()
	{
		isDragging = enabled;
	}

	public void ButtonRelease()
	{
		isDragging = false;
	}

	public void DragBy(Vector3 worldDelta)
	{
		if (isDragging)
		{
			transform.position += worldDelta;
		}
	}
}

/// Plays its click clip, while enabled, when its uiItem (default: the item on its own object) is
/// clicked, through an AudioSource on its object.
public class tk2dUISoundItem : MonoBehaviour
{
	public tk2dUIItem uiItem;
	public AudioClip clickButtonSound;

	protected void Start()
	{
		if (uiItem == null)
		{
			uiItem = GetComponent<tk2dUIItem>();
		}
		uiItem.OnClick += () => Play(clickButtonSound);
	}

	private void Play(AudioClip clip)
	{
		if (!enabled || clip == null)
		{
			return;
		}
		AudioSource source = GetComponent<AudioSource>();
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
		}
		source.clip = clip;
		source.Play();
	}
}

/// The toolkit's input manager; here only a marker the scenes hold (the host drives the items).
public class tk2dUIManager : MonoBehaviour
{
}
