/*
 * Confirmation window for the items an entity state requires. The event handlers and OnBuyItem all
 * lead to the static Display, which stores the entity state and item list on the single instance
 * and then either confirms at once or opens the window. OnWnd shows either the running timer or a
 * required-items heading, draws a slot for each item that applies at the player's level, and
 * enables the agree button only when every shown item is available. Agreeing passes the list to
 * EntityState.OnSuccess and closes the window.
 */
using UnityEngine;

public class GuiRequiredItems : GuiWindow {
	private EntityState entityState;
	private ItemPrice[] requiredItems;

	public static GuiRequiredItems instance;

	void Awake () {
		instance = this;
	}
	
	//ОБРАБОТЧИКИ СОБЫТИЙ
	//Сокращение времени постройки.
	public void OnEntitySpeedUp (int price) {
		//Если цена меньше или равна 1, то сокрашение времени уже было использованно, и повторно запускать окно не нужно.
		if ( price <= 1 ) {
			return;
		}
	
		// Builds a one-item crystal price for the given amount, which the level filter in OnWnd
		// shows for player levels 1 to 99. autoConfirm is false, so the player always sees the
		// window.
		ItemPrice[] entitySpeedUpPrice = new ItemPrice[1];
		entitySpeedUpPrice[0] = new ItemPrice();
		entitySpeedUpPrice[0].typeName = "crystal";
		entitySpeedUpPrice[0].count = price;
		entitySpeedUpPrice[0].minLevel = 1;
		entitySpeedUpPrice[0].maxLevel = 100;
		
		Display(ControlSelector.currentEntity.state, entitySpeedUpPrice, false);
	}
	
	public void OnEntityRequiredTimerItems (EntityState entityState) {
		Display (ControlSelector.currentEntity.state, entityState.currentState.timerItems);
	}
	
	public void OnEntityRequiredItems (EntityState entityState) {
		Display (entityState,entityState.currentState.requiredItems);
	}
	
	/// <summary>
	/// The window icon comes from the entity type looked up by the entity's GameObject name.
	/// </summary>
	public static void Display (EntityState newEntityState, ItemPrice[] entityRequiredItems, bool autoConfirm = true) {
		instance.entityState = newEntityState;
		instance.requiredItems = entityRequiredItems;

		instance.wndIcon = Entities.GetEntityType(instance.entityState.gameObject.name).icon;

		// Auto-confirm only applies to a single required item that IsEnough accepts; such a
		// request skips the window and calls OnAgreeButton directly, and anything else opens the
		// window.
		if ( autoConfirm && instance.requiredItems.Length == 1 && instance.requiredItems[0].IsEnough() ) {
			instance.OnAgreeButton();
		} else {
			instance.display = true;
		}
	}
	
	/// <summary>
	/// Runs Display again with the stored state and items, so after a purchase a single item that
	/// is now sufficient can be confirmed automatically.
	/// </summary>
	public void OnBuyItem () {
		Display (entityState, requiredItems);
	}
	
	//GUI
	void OnGUI() {
		if ( entityState == null ) {
			return;
		}
		
		// Closes the window while dropped items are pending or the quest window is open;
		// entityState stays set.
		if ( GameDrop.dropedItems > 0 || GuiQuests.instance.display ) {
			display = false;
		}
		
		Wnd (OnWnd,true);
	}
	
	void OnWnd (int windowID) {
		WndTitle(Language.GetValue(instance.entityState.currentState.name));

		if ( instance.entityState.timerOn ) {
			GUILayout.Label (Language.GetValue("TIMER",Clocks.ConvertTime(instance.entityState.currentTimer)));
			// Closes the window once fewer than 5 units remain on the entity's timer.
			if ( instance.entityState.currentTimer - Clocks.time < 5 ) {
				display = false;
			}
		} else {
			GUILayout.Label (Language.GetValue("REQUIRED_ITEMS"));
		}

		GUILayout.BeginVertical();
		
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		bool isOk = true;

		foreach ( ItemPrice itemPrice in requiredItems ) {
			string count = string.Empty;
			bool itemOk = true;
			// The level window applies only when minLevel or maxLevel is non-zero. In that case
			// items are skipped below minLevel or at or above maxLevel, and skipped items do not
			// affect isOk.
			if ( ( itemPrice.minLevel != 0 || itemPrice.maxLevel != 0 ) && ( itemPrice.minLevel > Player.instance.level || itemPrice.maxLevel <= Player.instance.level ) ) {
				continue;
			}

			// For items with a usage limit, an empty stock shows a red "0 / 1". With fewer than
			// two in stock and less usage left than the price, the price is shown as a red
			// percentage; for example, maxUsage 100 and usage 80 leave 20, so a price of 30 shows
			// 30%. Otherwise the label is empty.
			if ( itemPrice.GetPlayerItem().type.maxUsage != 0 ) {
				int leftUsage = itemPrice.GetPlayerItem().type.maxUsage - itemPrice.GetPlayerItem().usage;
				if ( itemPrice.GetPlayerItem().count == 0 ) {
					count = "<color=#B00000>0</color> / 1";
					itemOk = false;
				} else if ( leftUsage < itemPrice.count && itemPrice.GetPlayerItem().count < 2 ) {
					count = "<color=#B00000>"+itemPrice.count+"%</color>";
					itemOk = false;
				}
			} else {
				count = itemPrice.GetPlayerItem().count.ToString();
				if ( itemPrice.count > itemPrice.GetPlayerItem().count ) {
					count = "<color=#B00000>"+count+"</color>";
					itemOk = false;
				}
				count = count + " / "+itemPrice.count;
			}
			// Holding none of an item always blocks confirmation, whichever branch drew it.
			if ( itemPrice.GetPlayerItem().count == 0 ) {
				itemOk = false;
			}
			GuiItemSlotElement.PlayerItem(this,itemPrice.GetPlayerItem().type,count,! itemOk,itemPrice.GetPlayerItem(),false);
			isOk = isOk && itemOk;
		}
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
		
		GUILayout.FlexibleSpace();
		
		// Remaining drops are only shown when the state allows more than 2.
		if ( instance.entityState.currentState.maxDrops > 2 ) {
			GUILayout.Label ( Language.GetValue("DROPS",(instance.entityState.currentState.maxDrops - instance.entityState.currentDrops).ToString()) );
		}

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if ( ! isOk ) {
			GUI.enabled = false;
		}
		if ( GUILayout.Button(Gui.instance.agreeButtonTexture,GUILayout.Width(180)) ) {
			OnAgreeButton();
			Sound.PlaySound ("success",0f);
		}
		// Re-enabled before the cancel button, so cancelling is always possible.
		GUI.enabled = true;
		if ( GUILayout.Button (Gui.instance.cancelButtonTexture,GUILayout.Width(180)) ) {
			display = false;
			Sound.PlaySound ("click",0f);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
	}
	
	void OnAgreeButton () {
		entityState.OnSuccess (requiredItems);
		display = false;
	}
}
