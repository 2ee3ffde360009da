/*
 * Runs an entity's state machine. A state may start a timer, need items, drop items a limited
 * number of times, and then move to a named state or to the next listed one. currentTimer holds
 * the absolute Clocks time at which the timer ends: 0 means the state was just entered, and -1
 * means there is no timer or it has finished. Update polls the timer and calls UpdateState on
 * expiry, while clicks call UpdateState with action set. Changes are broadcast as OnStateChange
 * for listeners such as EntityView.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EntityStateType {
    public string name;
    public int timer;
    public ItemPrice[] timerItems;
    public ItemPrice[] requiredItems;
    public EntityDropItem[] dropItems;
    public int maxDrops;
    public string action;
    public float actionDelay;
    public Texture2D actionIcon;
    public string nextState;
    public bool dropOnce;
    public string fxName = string.Empty;
}

[System.Serializable]
public class EntityDropItem {
    public string itemType;
    public int minCount = 1;
    public int maxCount = 1;
    public int chance = 100;
}

public class EntityState : MonoBehaviour {
    public string defaultState;
    public EntityStateType[] states;
    [System.NonSerialized]
    public EntityStateType currentState;
    [System.NonSerialized]
    public long currentTimer;
    public bool frozen = false;
    [System.NonSerialized]
    public int currentDrops;
    [System.NonSerialized]
    public bool startTimer;
    [System.NonSerialized]
    public bool timerOn = false;
    /// <summary>
    /// timerStarted is true while more than half of the timer is left. timerStartedOld keeps the
    /// last value, so each change is broadcast once.
    /// </summary>
    [System.NonSerialized]
    public bool timerStarted = false;
    [System.NonSerialized]
    public bool timerStartedOld = false;

    /// <summary>
    /// Set once destruction begins, so that UpdateState ignores any later calls.
    /// </summary>
    private bool destroy = false;

    private void Awake() {
        // set states from entity type
        EntityType entityType = Entities.GetEntityType(gameObject.name);
        // States from the table replace those set on the component when the type has any.
        if (entityType.states != null) {
            states = entityType.states;
        }

        // get state
        currentState = GetStateByName(defaultState);
    }

    private void Update() {
        // check timer
        CheckTimerStatus();

        // if timer work then check the timer
        if (timerOn) {
            // Once Clocks.time passes the end time, the timer is marked finished and the state is
            // reevaluated. That may drop items, wait for a click or move on.
            if (currentTimer < Clocks.time) {
                // end the timer
                TimerEnd();

                UpdateState();
            }
        }
    }

    public void CheckTimerStatus() {
        if (currentTimer != 0 && currentTimer != -1) {
            timerOn = true;
        }
        else {
            timerOn = false;
        }
        
        if (timerOn) {
            // Example: a timer of 60 started at time 1000 ends at 1060. At 1020, 40 remain, which
            // is above 30, so timerStarted is true. At 1031 it turns false, and one OnStateChange
            // goes out. Integer division makes a timer of 5 switch at 2.
            if (currentTimer - Clocks.time > currentState.timer / 2) {
                timerStarted = true;
            }
            else {
                timerStarted = false;
            }

            if (timerStartedOld != timerStarted) {
                timerStartedOld = timerStarted;
                OnStateUpdate();
            }
        }
    }

    public void TimerEnd() {
        currentTimer = -1;
        timerOn = false;
    }

    public IEnumerator SpeedUp() {
        // show effect
        Effects.Spawn("magic", transform.position, 0f);

        // wait for 0.5 sec
        yield return new WaitForSeconds(0.5f);

        // end timer
        TimerEnd();

        // update state
        UpdateState();
    }

    /// <summary>
    /// Frozen, destroying or stateless entities do not change. Once the timer is done, a state
    /// needing items waits for a click and a successful check, a drop state waits for a click, and
    /// a plain state moves on at once. Every other call ends in a broadcast.
    /// </summary>
    public void UpdateState(bool action = false, bool success = false) {
        if (states.Length == 0 || destroy || frozen) {
            return;
        }

        // if 0 then set timer startup
        if (currentTimer == 0) {
            // A timed state starts counting. A state with an action delay but no timer stays at 0
            // until a click. Any other state counts as finished at once.
            if (currentState.timer > 0) {
                currentTimer = Clocks.time + currentState.timer;
            }
            else if (currentState.actionDelay > 0) {
                if (action) {
                    currentTimer = -1;
                }
            }
            else {
                currentTimer = -1;
            }
        }

        // speed up
        if (timerOn && action) {
            // Reached only when the last Update poll found a running timer, so a timer started
            // above in this same call offers no speed-up yet. Success ends the timer after the
            // effect; otherwise the speed-up button is offered.
            if (success) {
                StartCoroutine(SpeedUp());
            }
            else {
                GuiActions.OnSpeedUpButton();
            }
        }

        // equal -1
        if (currentTimer == -1) {
            // has require items
            if (currentState.requiredItems.Length > 0) {
                if (action) {
                    if (success) {
                        StartCoroutine(Drop());
                    }
                    else {
                        // OnSuccess leads back here with success set, which starts Drop.
                        Console.BroadcastToAll("OnEntityRequiredItems", this);
                    }
                }
            }

            // has drop items
            else if (currentState.dropItems.Length > 0) {
                if (action) {
                    StartCoroutine(Drop());
                }
            }

            // no drop items
            else {
                NextState();
            }
        }

        OnStateUpdate();
    }

    /// <summary>
    /// A required item passes when the player holds at least one of it and its count covers the
    /// price. For an item with a usage limit, the remaining uses must cover the price instead. With
    /// maxUsage 10 and usage 7, 3 uses are left, so a price of 4 fails.
    /// </summary>
    public bool IsEnoughItems() {
        foreach(ItemPrice price in currentState.requiredItems) {
            // if has limit
            if (price.GetPlayerItem().type.maxUsage != 0) {
                // has not available items
                int itemCount = price.GetPlayerItem().type.maxUsage - price.GetPlayerItem().usage;
                if (itemCount < price.count) {
                    return false;
                }
            }
            else {
                if (price.count > price.GetPlayerItem().count) {
                    return false;
                }
            }

            // player has no items
            if (price.GetPlayerItem().count == 0) {
                return false;
            }
        }

        return true;
    }

    public void OnStateUpdate() {
        gameObject.BroadcastMessage("OnStateChange", this, SendMessageOptions.DontRequireReceiver);
    }

    public void ChangeState(string stateName) {
        if (states.Length == 0) {
            return;
        }

        // reset drops count
        if (currentState.name != stateName) {
            // Drops are counted across re-entries of the same state only, which Drop uses to
            // repeat a state up to maxDrops.
            currentDrops = 0;
        }

        // get the state
        currentState = GetStateByName(stateName);

        // reset the timer
        currentTimer = 0;

        // With currentTimer at 0 and these flags cleared, UpdateState treats the state as fresh
        // and restarts its timer. The next poll then broadcasts the start phase again.
        timerStarted = false;
        timerStartedOld = false;

        // update
        UpdateState();

        // update quest entities state
        PlayerQuests.UpdateQuestEntities(gameObject.name, stateName);
    }

    public void NextState() {
        if (currentState.fxName != string.Empty) {
            Effects.Spawn(currentState.fxName, transform.position, 1f);
        }

        if (currentState.nextState != string.Empty) {
            // destroy
            if (currentState.nextState == "destroy") {
                // A "destroy" next state removes the entity instead of changing state.
                StartCoroutine(Destroy());
            }

            // goto state
            else {
                // if current state - pass
                if (currentState.nextState == currentState.name) {
                    // A state that names itself stays put here; repeated rounds come only from
                    // Drop.
                    return;
                }

                ChangeState(currentState.nextState);
            }
        }
        else {
            // next state
            int i = 1;
            // Without a named next state, listed order is used. In [a, b, c], i ends at 2 for b,
            // so c follows. For c, i reaches 3, and the list wraps to a.
            foreach (EntityStateType state in states) {
                if (state == currentState) {
                    break;
                }
                i++;
            }

            if (states.Length > i) {
                ChangeState(states[i].name);
            }
            else {
                ChangeState(states[0].name);
            }
        }
    }

    /// <summary>
    /// Returns the first state with that name, or the first state for an unknown name. states must
    /// not be empty.
    /// </summary>
    public EntityStateType GetStateByName(string stateName) {
        foreach (EntityStateType state in states) {
            if (state.name == stateName) {
                return state;
            }
        }

        return states[0];
    }

    public bool IsReadyForDrop() {
        if (!timerOn && currentState.dropItems.Length > 0) {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Announces the drop, waits one frame and then the state's action delay, and counts the drop.
    /// With maxDrops 3, the first two drops re-enter the same state, restarting its timer, and the
    /// third moves on. With maxDrops 0, it moves on after every drop.
    /// </summary>
    public IEnumerator Drop() {
        Console.BroadcastToAll("OnEntityDrop", gameObject);

        yield return new WaitForEndOfFrame();

        if (currentState.actionDelay != 0) {
            yield return new WaitForSeconds(currentState.actionDelay);
        }

        currentDrops++;

        if (currentState.maxDrops != 0) {
            if (currentDrops >= currentState.maxDrops) {
                NextState();
            }
            else {
                ChangeState(currentState.name);
            }
        }
        else {
            NextState();
        }
    }

    /// <summary>
    /// Takes only the items whose level window holds the player's level, from minLevel inclusive to
    /// maxLevel exclusive. With minLevel 2 and maxLevel 5, levels 2 to 4 pay. It then reruns the
    /// state as a successful action.
    /// </summary>
    public void OnSuccess(ItemPrice[] requiredItems) {
        foreach (ItemPrice item in requiredItems) {
            // level filter
            if (Player.GetLevel() < item.minLevel) {
                continue;
            }
            if (Player.GetLevel() >= item.maxLevel) {
                continue;
            }

            // remove item
            PlayerItems.RemoveItem(item.typeName, item.count);
        }

        UpdateState(true, true);
    }

    public IEnumerator Destroy() {
        // Blocks UpdateState during the short effect delay.
        destroy = true;
        Effects.Spawn("destroy", transform.position, 1f);
        yield return new WaitForSeconds(0.2f);
        // Reaches the Destroy methods of components on this object, such as Entity.Destroy.
        gameObject.SendMessage("Destroy");
    }
}
