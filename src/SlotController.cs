/*
 * Plays one reel of a slot machine as a looping animation named Slot and stops it on a time that
 * names an action. Awake maps each action's time to its action name, and PlaySlot loops the clip
 * while tracking the current time. Stop or StopSlot halts the clip. The next Update then samples
 * the clip at the stop time, sends that action name as a message to the battle controller and
 * starts a spring bounce.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TimeBound{
    public float In;
    public float Out;
}

[System.Serializable]
public class SlotAction{
    public string action;
    public float time;
    public TimeBound timeBound;
}

[System.Serializable]
public class SlotController : MonoBehaviour{
    public float speed = 1;
    public float defaulTime;
    public float currentTime;
    private float lastTime;
    public float stopTime;
    private bool isStopping = false;
    public SlotAction[] actions;

    public Animation animationComp;
    public bool isPlaying;
    public GameObject cover;
    public System.Collections.Generic.Dictionary<float, string> actionNames = new System.Collections.Generic.Dictionary<float, string>();
    public SpringPosition spring;
    public float bounceFactor = 20f;
    public float speedModifier = 1f;

    public void Awake(){
        for (int i = 0; i < actions.Length; i++) {
            // Dictionary.Add throws on a repeated key, so every action time must be distinct.
            actionNames.Add(actions[i].time, actions[i].action);
        }
        animationComp["Slot"].time = defaulTime;
    }

    public void Play() {  
        StartCoroutine("PlaySlot"); 
    }
    public IEnumerator PlaySlot() {
        cover.SetActive(false);
        currentTime = animationComp["Slot"].time;
        animationComp["Slot"].speed = speed;
        animationComp.Play("Slot");
        isPlaying = true;
        while (isPlaying) {
            lastTime = animationComp["Slot"].time;
            for (int i = 0; i < actions.Length; i++) {
                // Every action whose Out bound the clip has passed sets currentTime to its time,
                // so the last such action in array order wins.
                if (!(animationComp["Slot"].time <= actions[i].timeBound.Out)) {
                    currentTime = actions[i].time;
                }
            }

            if (!animationComp.isPlaying)
                animationComp.Play("Slot");
            // Restarting the clip whenever it stops keeps the reel spinning until isPlaying is
            // cleared.
            yield return new WaitForEndOfFrame();
        }
    }
    public void StopSlot(float time) {
        isPlaying = false;
        StopCoroutine("PlaySlot");
        animationComp.Stop();
        // StopSlot forces the result time, while Stop keeps the time tracked during play.
        currentTime = time;
        animationComp.gameObject.SampleAnimation(animationComp["Slot"].clip, lastTime);
        isStopping = true;
    }
    public void Stop() {
        isPlaying = false;
        StopCoroutine("PlaySlot");
        animationComp.Stop();
        animationComp.gameObject.SampleAnimation(animationComp["Slot"].clip, lastTime);
        isStopping = true;
    }
    public void Update() {
        if (isStopping) {
            if (TutorialHandler.Manager != null) {
                lastTime = currentTime;
                Debug.Log(actionNames[currentTime]);
            }
            else
                lastTime = currentTime;
            animationComp.gameObject.SampleAnimation(animationComp["Slot"].clip, lastTime);
            // Both branches above set lastTime to currentTime, so this passes on the first Update
            // after a stop.
            if (lastTime == currentTime) {
                // currentTime must be a key in actionNames or the lookup throws. The action name
                // is sent as a method name to the battle controller's object.
                BattleController.Manager.gameObject.SendMessage(actionNames[currentTime], SendMessageOptions.DontRequireReceiver);
                spring.target = animationComp.gameObject.transform.localPosition;
                // The reel drops by bounceFactor, and the spring, whose target is the original
                // position, pulls it back up.
                animationComp.gameObject.transform.localPosition -= new Vector3(0, bounceFactor, 0);
                spring.enabled = true;
                isStopping = false;
                lastTime = 0;
            }
        }
    }
    public void Reset() {
        cover.SetActive(true);
    }
}
