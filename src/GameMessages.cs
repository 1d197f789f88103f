/*
 * Queues in-game notifications in a shared static list and turns them into pooled GUI items from
 * Update. Once there is room, each message gets one entry in a scrollable history grid and one
 * animated popup, which is linked into a chain with the earlier popups. Popups are despawned after
 * messageDuration of game time, and the history grid is trimmed whenever it passes 25 entries. The
 * class also keeps a list of keyed cooldowns that a repeating invoke counts down once per second,
 * so callers can hold back repeated messages with SetCooldown and OnCooldown. The static members
 * work before any instance exists, but the grid cleanup and the display itself need the Instance
 * set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class GameMessages : MonoBehaviour
{
	public Transform root;
	public Transform lowestMessageRoot;

	public UIGrid messageListGrid;
	public UIScrollView messageListScrollView;
	public UIScrollBar messageListScrollbar;

	public GameObject btnShowMessageList;
	public GameObject btnHideMessageList;
	public GameObject messageListGO;
	public GameObject messageConfigList;
	public UIToggle messageConfigToggle;

	/// <summary>
	/// Seconds of GameManager.GameTimeGone a popup stays up, counted from its item's creationTime.
	/// </summary>
	public float messageDuration = 10f;


	/// <summary>
	/// Set in Awake; ResetMessages skips the grid and counter cleanup while it is null.
	/// </summary>
	public static GameMessages Instance;

	/// <summary>
	/// Holds both pending and shown messages; the shown flag separates them, and once a message is
	/// shown its item is the popup, not the history entry.
	/// </summary>
	public static List<GameMessage> messages = new List<GameMessage>();
	/// <summary>
	/// Keyed countdowns in seconds; an entry stays in the list after reaching zero until
	/// RemoveCooldown or ResetCooldowns drops it.
	/// </summary>
	private static List<MessageCooldown> cooldownTimes = new List<MessageCooldown>();

	/// <summary>
	/// Head of the popup chain: each new popup points its nextItem at this one and then takes its
	/// place.
	/// </summary>
	public static MessageItem lastMessageItem;

	/// <summary>
	/// Upper limit on popups shown at once; shownMessages rises on each spawn in Update and falls
	/// on each expiry.
	/// </summary>
	public int maxMessages;
	int shownMessages;


	void Awake()
	{
		Instance = this;
		// Decrements every cooldown by 1 once per second, starting one second after Awake.
		InvokeRepeating("UpdateCooldowns",1,1);
	}

	public static void ResetMessages()
	{
		// Popups are despawned first, then every pooled child of the history grid, before the
		// lists and counters are cleared.
		for (int i = 0; i < messages.Count; i++) 
		{
			if(messages[i].item != null)
				PoolManager.Pools["Gui"].Despawn(messages[i].item.transform, string.Empty, true, true);
		}

		if(Instance != null)
		{
			var list = Instance.messageListGrid;
			for (int i = 0; i < list.transform.childCount; i++) 
			{
				if (PoolManager.Pools ["Gui"].IsSpawned (list.transform.GetChild (i))) 
				{
					PoolManager.Pools ["Gui"].Despawn (list.transform.GetChild (i), string.Empty, true, true);
				}
			}
		}

		messages.Clear();
		// shownMessages lives on the instance, so it is only reset once Awake has run.
		if (Instance != null)
			Instance.shownMessages = 0;
		lastMessageItem = null;
	}

	/// <summary>
	/// Rounds the positions of every grid entry, the scroll view and the grid, and pins the
	/// scrollbar to 0 while there are seven or fewer entries.
	/// </summary>
	public void MakeMessageListPixelPerfect()
	{
		for (int i = 0; i < messageListGrid.transform.childCount; i++) 
		{
			GameUtils.VectorUtils.Round(messageListGrid.transform.GetChild(i));
		}
		GameUtils.VectorUtils.Round(messageListScrollView.transform);
		GameUtils.VectorUtils.Round(messageListGrid.transform);
		if (messageListGrid.transform.childCount <= 7)
			messageListScrollbar.value = 0f;
	}

	void Start()
	{
		// Re-rounds the list after every kind of scroll movement, so entries end on whole-number
		// positions.
		messageListScrollView.onStoppedMoving += MakeMessageListPixelPerfect;
		messageListScrollView.onDragFinished += MakeMessageListPixelPerfect;
		messageListScrollView.onMomentumMove += MakeMessageListPixelPerfect;
		messageListScrollbar.onDragFinished += MakeMessageListPixelPerfect;
	}

	void Update()
	{

		for (int i = 0; i < messages.Count; i++) 
		{
			float minus = GameManager.GameTimeGone;
			// A message expires once its popup's creationTime plus messageDuration is reached; for
			// example, one created at 100 with duration 10 is removed when GameTimeGone reaches
			// 110. Unshown messages wait until shownMessages drops below maxMessages.
			if(messages[i].shown && messages[i].item.creationTime + messageDuration <= GameManager.GameTimeGone)
			{
				if (messages [i].item == lastMessageItem) 
				{
					lastMessageItem = null;
				}
				// Unlinks the expiring popup from the newer popup that points to it, which
				// receives the expiring popup's nextItem, or null.
				if (messages [i].item.previousItem != null) 
				{
					if (messages [i].item.nextItem != null)
						messages [i].item.previousItem.nextItem = messages [i].item.nextItem;
					else
						messages [i].item.previousItem.nextItem = null;
				}
				PoolManager.Pools ["Gui"].Despawn (messages[i].item.transform, string.Empty, true, true);
				messages.Remove(messages[i]);
				shownMessages--;
			}else if(shownMessages < maxMessages && !messages[i].shown)
			{
				// The first copy goes into the history grid, drawn above the popups (depth 95
				// against 80) and without animation.
				Transform tr1 = PoolManager.Pools ["Gui"].Spawn ("GameMessage", Instance.root);
				MessageItem item1 = tr1.GetComponent<MessageItem> ();
				UIPanel panel1 = tr1.GetComponent<UIPanel> ();

				panel1.depth = 95;
				item1.dontAnimate = true;
				item1.Set (messages [i].icon, messages [i].message);
				item1.entity = messages [i].entity;
				item1.position = messages [i].position;
				messageListGrid.AddChild (tr1);
				tr1.localPosition = Vector3.zero;
				tr1.localScale = Vector3.one;
				// Turning the object off and on re-runs its OnDisable and OnEnable handlers after
				// it has been moved into the grid.
				tr1.gameObject.SetActive (false);
				tr1.gameObject.SetActive (true);

				messageListGrid.Reposition ();
				MakeMessageListPixelPerfect ();
				// With more than seven entries the scrollbar is set to 1 and the scroll wheel is
				// enabled; otherwise the scrollbar is pinned to 0 and the wheel is disabled.
				if (messageListGrid.transform.childCount > 7) 
				{
					messageListScrollbar.value = 1f;
					messageListScrollView.scrollWheelFactor = 1f;
				} 
				else 
				{
					messageListScrollbar.value = 0f;
					messageListScrollView.scrollWheelFactor = 0f;
				}

				// The second copy is the popup the message tracks; it is spawned at y 999 and
				// becomes the new head of the popup chain.
				Transform tr2 = PoolManager.Pools ["Gui"].Spawn ("GameMessage", Instance.root);

				tr2.localScale = Vector3.one;
				tr2.localPosition = new Vector3(0, 999, 0);

				UIPanel panel2 = tr2.GetComponent<UIPanel> ();
				panel2.depth = 80;

				MessageItem item2 = tr2.GetComponent<MessageItem> ();
				messages [i].item = item2;
				item2.Set (messages [i].icon, messages [i].message);
				item2.dontAnimate = false;
				item2.entity = messages [i].entity;
				item2.position = messages [i].position;

				if(lastMessageItem != null)
				{
					item2.nextItem = lastMessageItem;
					lastMessageItem.previousItem = item2;
				}
				lastMessageItem = item2;

				messages[i].shown = true;
				shownMessages++;
			}

			// This check runs on every pass of the loop: once the grid holds more than 25
			// children, the first pooled child in child order is despawned back under root.
			if(messageListGrid.transform.childCount > 25)
			{
				for (int j = 0; j < messageListGrid.transform.childCount; j++) 
				{
					if (PoolManager.Pools ["Gui"].IsSpawned (messageListGrid.transform.GetChild (j))) 
					{
						PoolManager.Pools ["Gui"].Despawn (messageListGrid.transform.GetChild (j), Instance.root, string.Empty, true, true);
						break;
					}
				}
				messageListGrid.Reposition ();
				MakeMessageListPixelPerfect ();
			}
		}
	}

	void UpdateCooldowns()
	{
		for (int i = 0; i < cooldownTimes.Count; i++) 
		{
			// Values keep falling below zero unless the entry is set again; OnCooldown only looks
			// for a positive value.
			cooldownTimes[i].value -= 1;
		}
	}

	/// <summary>
	/// Closes the config panel, shows the list and swaps the buttons, then re-enables each entry
	/// and lays out the grid with the same seven-entry scroll rule used in Update.
	/// </summary>
	public void ShowMessageList()
	{
		HideMessageConfig();
		messageListGO.SetActive(true);
		btnShowMessageList.SetActive(false);
		btnHideMessageList.SetActive(true);
		foreach (Transform item in messageListGrid.GetChildList())
		{
			item.gameObject.SetActive (false);
			item.gameObject.SetActive (true);
		}
		messageListGrid.Reposition ();
		MakeMessageListPixelPerfect ();
		if (messageListGrid.transform.childCount > 7) 
		{
			messageListScrollbar.value = 1f;
			messageListScrollView.scrollWheelFactor = 1f;
		} 
		else 
		{
			messageListScrollbar.value = 0f;
			messageListScrollView.scrollWheelFactor = 0f;
		}
	}

	public void HideMessageList()
	{
		messageListGO.SetActive(false);
		btnShowMessageList.SetActive(true);
		btnHideMessageList.SetActive(false);
	}

	public void ShowMessageConfig()
	{
		HideMessageList();
		messageConfigList.SetActive(true);
	}

	public void HideMessageConfig()
	{
		// Clears the toggle as well, so its state matches the hidden panel.
		messageConfigToggle.value = false;
		messageConfigList.SetActive(false);
	}

	/// <summary>
	/// Handler for the config toggle: shows or hides the config panel according to the toggle's new
	/// value.
	/// </summary>
	public void ToggleConfigList(UIToggle toggle)
	{
		if (toggle.value) 
		{
			ShowMessageConfig();
		} 
		else 
		{
			HideMessageConfig();
		}
	}

	/// <summary>
	/// Only queues the message, and Update spawns its GUI items later. This overload anchors the
	/// message to an entity and leaves the position at zero.
	/// </summary>
	public static void AddMessage(string text, GameEntity ent, string icon = "")
	{
		GameMessage mes = new GameMessage(icon, text);
		mes.entity = ent;
		mes.position = Vector3.zero;
		messages.Add(mes); 
	}

	/// <summary>
	/// Position-anchored variant; the entity is left null.
	/// </summary>
	public static void AddMessage(string text, Vector3 position, string icon = "")
	{
		GameMessage mes = new GameMessage(icon, text);
		mes.position = position;
		mes.entity = null;
		messages.Add(mes); 
	}

	/// <summary>
	/// True if the key exists at all, even after its countdown reached zero. For example, after
	/// SetCooldown(id, 3) and three ticks, this still returns true while OnCooldown returns false.
	/// </summary>
	public static bool OnCooldownOnce(string id)
	{
		for (int i = 0; i < cooldownTimes.Count; i++) 
		{
			if (cooldownTimes[i].key == id) 
			{
				return true;
			}
		}
		return false;
	}

	public static bool OnCooldown(string id)
	{
		for (int i = 0; i < cooldownTimes.Count; i++) 
		{
			if (cooldownTimes[i].key == id && cooldownTimes[i].value > 0) 
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Updates the first entry with this key in place, or appends a new one, so a key added only
	/// through this method has one entry.
	/// </summary>
	public static void SetCooldown(string id, float seconds)
	{
		for (int i = 0; i < cooldownTimes.Count; i++) 
		{
			if (cooldownTimes[i].key == id) 
			{
				cooldownTimes[i].value = seconds;
				return;
			}
		}

		cooldownTimes.Add(new MessageCooldown(id, seconds));
	}

	/// <summary>
	/// Removes only the first matching entry; an unknown key does nothing.
	/// </summary>
	public static void RemoveCooldown(string id)
	{
		for (int i = 0; i < cooldownTimes.Count; i++) 
		{
			if (cooldownTimes[i].key == id) 
			{
				cooldownTimes.Remove(cooldownTimes [i]);
				return;
			}
		}
	}

	public static void ResetCooldowns()
	{
		cooldownTimes.Clear();
	}
}
