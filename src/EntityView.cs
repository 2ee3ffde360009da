/*
 * Shows or hides an entity and swaps its material and animation to follow its EntityState. It
 * reacts to the OnStateChange broadcast, picks a view entry by state name, and then uses the
 * start, wait or end assets according to the timer.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EntityViewState {
    /// <summary>
    /// An empty stateName on the first entry makes that entry the fallback for states without their
    /// own entry.
    /// </summary>
    public string stateName;
    public bool updateMaterials;
    public Material startMaterial;
    public Material waitMaterial;
    public Material endMaterial;
    public bool updateAnimations;
    public AnimationClip startAnimation;
    public AnimationClip waitAnimation;
    public AnimationClip endAnimation;
}

public class EntityView : MonoBehaviour {
    public EntityViewState[] viewStates;
    /// <summary>
    /// 0 means the entity is always shown. Any other value is a percent chance, rolled again on
    /// every state change.
    /// </summary>
    public int visibleChance = 0;
    public string visibleStateName;
    EntityViewState currentViewState;
    EntityState state;

    void OnStateChange(EntityState sender) {
        state = sender;

        // Contains is a substring test, so one field can list several names, such as "open,ready",
        // and part of a name also matches.
        if (visibleStateName != string.Empty && !visibleStateName.Contains(state.currentState.name)) {
            Hide();
        }
        else {
            if (visibleChance != 0) {
                // Random.Range with ints excludes 100 and gives 0 to 99, so a chance of 30 shows
                // the entity on 30 of the 100 values.
                int random = Random.Range(0, 100);
                if (random < visibleChance) {
                    Show();
                }
                else {
                    Hide();
                }
            }
            else {
                Show();
            }
        }

        ChangeViewState();
    }

    public void Show() {
        if (collider) {
            collider.enabled = true;
        }
        if (renderer) {
            renderer.enabled = true;
        }
    }

    public void Hide() {
        if (collider) {
            collider.enabled = false;
        }
        
        if (renderer) {
            renderer.enabled = false;
        }
    }

    void ChangeViewState() {
        if (viewStates.Length == 0) {
            return;
        }

        // get view state by name
        currentViewState = null;
        foreach (EntityViewState viewState in viewStates) {
            if (viewState.stateName == state.currentState.name) {
                currentViewState = viewState;
                break;
            }
        }
        
        // if it any state then set to first state
        if (currentViewState == null && viewStates[0].stateName == string.Empty) {
            // Without an exact match, a first entry with an empty name serves any state.
            currentViewState = viewStates[0];
        }
        
        // change state
        if (currentViewState != null) {
            StartCoroutine(UpdateMaterials());
        }
    }

    IEnumerator UpdateMaterials () {
        if (currentViewState.updateMaterials || currentViewState.updateAnimations) {
            // Waits to the end of the frame so that the timer flags set this frame are read.
            yield return new WaitForEndOfFrame();

            // While more than half of the timer is left the start assets are used, after that the
            // wait assets, and with no timer the end assets. OnViewChange is sent afterwards, even
            // if no asset was set.
            if (state.timerOn) {
                // start
                if (state.timerStarted) {
                    // materials
                    if (currentViewState.updateMaterials && currentViewState.startMaterial) {
                        renderer.material = currentViewState.startMaterial;
                    }
                    // animations
                    if (currentViewState.updateAnimations && currentViewState.startAnimation) {
                        animation.Play(currentViewState.startAnimation.name);
                    }
                }

                // wait
                else {
                    // materials
                    if (currentViewState.updateMaterials && currentViewState.waitMaterial) {
                        renderer.material = currentViewState.waitMaterial;
                    }
                    // animations
                    if (currentViewState.updateAnimations && currentViewState.waitAnimation) {
                        animation.Play(currentViewState.waitAnimation.name);
                    }
                }
            }

            else {
                // materials
                if (currentViewState.updateMaterials && currentViewState.endMaterial) {
                    renderer.material = currentViewState.endMaterial;
                }
                // animations
                if (currentViewState.updateAnimations && currentViewState.endAnimation) {
                    animation.Play(currentViewState.endAnimation.name);
                }
            }

            // update rotator
            gameObject.SendMessage("OnViewChange", SendMessageOptions.DontRequireReceiver);
        }
    }
}
