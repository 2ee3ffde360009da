/*
 * Keeps the mailbox entity's state in line with mail quests. CheckMails sets "new" for unread mail
 * or a new-mail signal, "open" while any incomplete mail remains and "empty" otherwise, and never
 * changes a mailbox in "repair". Clicking opens the mailbox window unless it is empty or under
 * repair. SendMail completes a mail quest: it shows a bubble with the first required item, takes
 * the required items, drops the rewards, completes the quest a frame later and refreshes the
 * state. The static fields refer to the most recently awakened mailbox.
 */
using UnityEngine;
using System.Collections;

public class Mailbox : MonoBehaviour
{
	public GameObject bubblePrefab;
	public static EntityState entityState;
	public static Mailbox instance;

	public static bool isNew = false;

	private void Awake()
	{
		instance = this;
		entityState = GetComponent<EntityState>();
	}

	private void Start()
	{
		CheckMails(false);
	}

	public static void CheckMails(bool newMails = false)
	{
		// Does nothing until a mailbox has been awakened.
		if(entityState == null)
		{
			return;
		}

		if(entityState.currentState.name == "repair")
		{
			return;
		}

		// Cleared on each check and set again only in the "new" branch.
		isNew = false;
		if(GetMailsCount(true) > 0 || newMails)
		{
			if(entityState.currentState.name != "new")
			{
				entityState.ChangeState("new");
			}
			isNew = true;
		}
		else if(GetMailsCount() > 0)
		{
			if(entityState.currentState.name != "open")
			{
				entityState.ChangeState("open");
			}
		}
		else
		{
			if(entityState.currentState.name != "empty")
			{
				entityState.ChangeState("empty");
			}
		}
	}

	public static int GetMailsCount(bool onlyNew = false)
	{
		int count = 0;
		for(int i = 0; i < GuiQuests.quests.Count; i++)
		{
			GuiQuest quest = GuiQuests.quests[i] as GuiQuest;
			// Counts only incomplete mail quests; with onlyNew, those not flagged new are skipped.
			if(quest.playerQuest.questType.isMail && ! quest.playerQuest.completed)
			{
				if(onlyNew && ! quest.playerQuest.isNew)
				{
					continue;
				}

				count++;
			}
		}
		return count;
	}

	public void OnClick()
	{
		// A "new" mailbox becomes "open" on click, so the next CheckMails can set it back to "new"
		// only if unread mail remains.
		if(entityState.currentState.name == "empty" || entityState.currentState.name == "repair")
		{
			return;
		}

		if(entityState.currentState.name == "new")
		{
			entityState.ChangeState("open");
		}

		GuiMailbox.instance.Display(true, 0);
	}

	public static IEnumerator SendMail(GuiQuest guiQuest)
	{
		// Cloned at the prefab's own position and activated afterwards, so an inactive prefab
		// still produces a visible bubble.
		GameObject newBubble = Instantiate(instance.bubblePrefab, instance.bubblePrefab.transform.position, Quaternion.identity) as GameObject;
		newBubble.SetActive(true);
		
		// requiredItems must have at least one entry. The first one is shown inside the bubble
		// with its drop component off, at two thirds of the bubble's scale and 0.4 below its
		// center.
		GameObject bubbleItem = guiQuest.playerQuest.questType.requiredItems[0].GetItemType().InstantiateItem();
		bubbleItem.GetComponent<GameItemDrop>().enabled = false;
		bubbleItem.transform.localScale = newBubble.transform.localScale / 1.5f;
		bubbleItem.transform.parent = newBubble.transform;
		bubbleItem.transform.localPosition = new Vector3(0, -0.4f, 0);
		bubbleItem.renderer.enabled = true;
		
		foreach(ItemPrice requiredItem in guiQuest.playerQuest.questType.requiredItems)
		{
			PlayerItems.RemoveItem(requiredItem.typeName, requiredItem.count);
		}
		foreach(ItemPrice reward in guiQuest.playerQuest.questType.rewardItems)
		{
			GameDrop.DropItem(instance.gameObject.GetComponent<Entity>(), reward.GetItemType(), reward.count);
		}

		// The quest is completed one frame after the items are removed and the rewards are
		// dropped.
		yield return new WaitForEndOfFrame();
		PlayerQuests.CompleteQuest(guiQuest.playerQuest, false);
		Sound.PlaySound("success");

		// Update state
		CheckMails();
	}
}
