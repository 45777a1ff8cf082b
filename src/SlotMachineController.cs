/*
 * Coordinates three slot reels for a battle. Start spins every reel, and StopSlot stops them one
 * at a time in order, greying the stop button after the last. In tutorial 0, Awake subscribes
 * UpdateState to the tutorial's state changes, so fixed states force each reel onto a chosen time
 * and trigger enemy actions. Reset shows each reel's cover, plays the tween back and spins again.
 */
using UnityEngine;

[System.Serializable]
public class SlotMachineController : MonoBehaviour{
    public SlotController[] slots;
    public int slotNum;
    public UITweener bounceOut;

    public void Awake() {
        // Only tutorial 0 is scripted. With any other tutorial, or with none, the reels play
        // normally.
        if (TutorialHandler.Manager != null)
            if (TutorialHandler.Manager.tutorialIndex == 0)
                TutorialHandler.Manager.OnStateChange += UpdateState;
    }
    public void Start() {
          PlaySlot(0);
    }

    public void OnNext(){
        TutorialHandler.Manager.OnNext();
    }

    public void UpdateState(int state) {
        // Unsubscribes as soon as the tutorial index is no longer 0, so later states are ignored.
        if (TutorialHandler.Manager.tutorialIndex != 0) {
            TutorialHandler.Manager.OnStateChange -= UpdateState;
            return;
        }
        switch (state) {
            case 5://INTRO
                BattleController.Manager.HideActions = false;
                StartCoroutine(BattleController.Manager.EnemyAction(ActionTypes.Break));
                BattleController.Manager.AutoGenerate = false;
                BattleController.Manager.enableBonus = false;
                break;
            case 6://STOP1
                // The forced times must be keys in that reel's actionNames, because its Update
                // looks them up.
                slots[0].StopSlot(0.373f);
                break;
            case 7://STANCE 1
                StartCoroutine(BattleController.Manager.EnemyAction(ActionTypes.Defend));
                break;
            case 8://STOP2
                slots[1].StopSlot(0.206f);
                break;
            case 9://STANCE2
                StartCoroutine(BattleController.Manager.EnemyAction(ActionTypes.Attack));
                break;
            case 10://STOP3
                slots[2].StopSlot(1.371f);
                // The third forced stop of each round also bounces the machine out, as StopSlot
                // does after the last reel.
                BounceOut();
                break;
            case 11://STANCE3
                BattleController.Manager.HideActions = true;
                StartCoroutine(BattleController.Manager.EnemyAction(ActionTypes.Attack));
                break;
            case 16://ARROW EXPLAINATION
                BattleController.Manager.HideActions = false;
                break;
            case 18://STOP1
                slots[0].StopSlot(1.371f);
                break;
            case 19://STANCE 1
                StartCoroutine(BattleController.Manager.EnemyAction(ActionTypes.Attack));
                break;
            case 20://STOP2
                slots[1].StopSlot(1.371f);
                break;
            case 21://STANCE2
                StartCoroutine(BattleController.Manager.EnemyAction(ActionTypes.Defend));
                break;
            case 22://STOP3
                slots[2].StopSlot(0.206f);
                BounceOut();
                break;
            case 23://STANCE3
                BattleController.Manager.HideActions = true;
                BattleController.Manager.AutoGenerate = true;
                break;
            case 24://COUNTER
                break;
        }
    }

    public void PlaySlot(int i) {
        // The stop button is enabled outside tutorials and for tutorial indexes above 0. In
        // tutorial 0 it stays as it was.
        if (TutorialHandler.Manager == null) {
            BattleController.Manager.slotMachineTweenColor.enabled = true;
            BattleController.Manager.slotMachineBTN.enabled = true;
            BattleController.Manager.slotMachineBTNSprite.color = Color.white;
        }
        else {
            if (TutorialHandler.Manager.tutorialIndex > 0) {
                BattleController.Manager.slotMachineTweenColor.enabled = true;
                BattleController.Manager.slotMachineBTN.enabled = true;
                BattleController.Manager.slotMachineBTNSprite.color = Color.white;
            }
        }
        slots[0].Play();
        slots[1].Play();
        slots[2].Play();
    }
    public void StopSlot() {
        // slotNum counts stopped reels. Once all reels have stopped, further calls do nothing.
        if (slotNum > slots.Length -1) return;

        // Ignored during the action state, or when the next reel's animation is not playing.
        if (BattleController.Manager.BattleState == BattleStates.Action
            || !slots[slotNum].animationComp.isPlaying) return;

        slots[slotNum].Stop();
        slotNum++;

        // given if stopped on last slot...
        if (slotNum == slots.Length) {
            BattleController.Manager.slotMachineTweenColor.enabled = false;
            BattleController.Manager.slotMachineBTN.enabled = false;
            BattleController.Manager.slotMachineBTNSprite.color = Color.grey;
            // The bounce-out plays only when P2Action index 2 is not None.
            if(BattleController.P2Action[2] != ActionTypes.None)
                BounceOut();
        }
    }
    public void Reset() {
        for (int i = 0; i < slots.Length; i++) {
            slots[i].Reset();
        }
        // Going back to 0 makes the first reel the next to stop.
        slotNum = 0;
        BounceIn();
        PlaySlot(slotNum);
    }

    public void BounceOut() {
        // A single tweener serves both moves: it plays forward to bounce out and in reverse to
        // bounce in.
        bounceOut.method = UITweener.Method.EaseInOut;
        bounceOut.Play(true);
    }

    public void BounceIn() {
        bounceOut.method = UITweener.Method.EaseInOut;
        bounceOut.Play(false);
    }
}
