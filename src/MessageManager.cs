/*
 * Shows battle messages. A single shared general message handles READY, AIM, GO and DEATHS, while
 * pools of 5 skull-shot and 18 damage instances handle messages placed over world positions.
 * ShowMessage sets up the message, then a coroutine polls until it stops showing, returns pooled
 * instances to their pool and runs the callback. NextMessageAction chains READY, AIM and GO
 * through those callbacks and finally puts the character in READY state. READY and GO also advance
 * the stored first-time-user step when it sits at a matching stage, sending an analytics event
 * each time.
 */
using UnityEngine;
using System.Collections;
using System;

public class MessageManager : MonoBehaviour {
	public Sprite ready, aim, go;
	public Sprite[] deaths;
	public Sprite skullShot;
	/// <summary>
	/// generalMessage is reused for every non-pooled type. skullShotMessage and damageMessage serve
	/// as templates for the two pools.
	/// </summary>
	public Message generalMessage, skullShotMessage;
	public MessageText damageMessage;
	private FenvotiaPool.Pool<Message> skullshotMessages;
	private FenvotiaPool.Pool<MessageText> damageMessages;
	/// <summary>
	/// These hold the most recently taken pooled instances, which ShowMessage reads after its
	/// switch to start the matching wait coroutine.
	/// </summary>
	private Message skullshotMsg;
	private MessageText damageMsg;
	/// <summary>
	/// This is a scratch viewport-to-canvas position shared by both pooled branches.
	/// </summary>
	private Vector3 fixedPos;
	
	void Awake(){
		// Each template is handed to its pool and then deactivated, so the template object itself
		// stays hidden.
		skullshotMessages = new FenvotiaPool.Pool<Message>(skullShotMessage);
		skullshotMessages.SetSize(5);
		skullShotMessage.gameObject.SetActive(false);

		damageMessages = new FenvotiaPool.Pool<MessageText>(damageMessage);
		damageMessages.SetSize(18);
		damageMessage.gameObject.SetActive(false);
	}

	/// <summary>
	/// position defaults to the origin and amount to 0. Both are read only by the SKULLSHOT and
	/// DAMAGE cases, and critical is read only by DAMAGE.
	/// </summary>
	public void ShowMessage(MESSAGE_TYPE type, Action callback = null, Vector3 position = new Vector3(), int amount = 0, bool critical = false){
		switch(type){
			case MESSAGE_TYPE.READY:
				Utils.Log("TUTORIALSTEP1: " + TutorialManager.instance.currentStep.ToString());
				Utils.Log("CURRENTFTUESTEP1: " + PersistentDataObject.instance.GetFtueStep().ToString());
				// The tutorial step is checked first. Otherwise each PulsaStartBattle_n step moves
				// to the matching ApareceReady_n, at most one per call, and any other step is left
				// unchanged.
				if(TutorialManager.instance.currentStep.Equals(TutorialManager.TUTORIAL_STEPS.STEP4)){
					PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceReady_1);
					AnalyticsManager.instance.FtueStepEvent();
				}
				else if(PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.PulsaStartBattle_2)){
					PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceReady_2);
					AnalyticsManager.instance.FtueStepEvent();
				} else if(PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.PulsaStartBattle_3)){
					PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceReady_3);
					AnalyticsManager.instance.FtueStepEvent();
				} else if(PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.PulsaStartBattle_4)){
					PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceReady_4);
					AnalyticsManager.instance.FtueStepEvent();
				} else if(PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.PulsaStartBattle_5)){
					PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceReady_5);
					AnalyticsManager.instance.FtueStepEvent();
				} else if(PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.PulsaStartBattle_6)){
					PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceReady_6);
					AnalyticsManager.instance.FtueStepEvent();
				}
				generalMessage.ChangeMessage(type, ready, 0.5f, 0.5f);
			break;
			case MESSAGE_TYPE.AIM:
				generalMessage.ChangeMessage(type, aim, 0.5f, 0.3f);
			break;
			case MESSAGE_TYPE.GO:
				Utils.Log("TUTORIALSTEP2: " + TutorialManager.instance.currentStep.ToString());
				Utils.Log("CURRENTFTUESTEP2: " + PersistentDataObject.instance.GetFtueStep().ToString());
				// Each ApareceReady_n moves on to ApareceGo_n, so a READY shown earlier in the
				// same sequence sets up this step.
				if(PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.ApareceReady_1)){
					PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceGo_1);
					AnalyticsManager.instance.FtueStepEvent();
				} else if(PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.ApareceReady_2)){
					PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceGo_2);
					AnalyticsManager.instance.FtueStepEvent();
				} else if(PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.ApareceReady_3)){
					PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceGo_3);
					AnalyticsManager.instance.FtueStepEvent();
				} else if(PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.ApareceReady_4)){
					PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceGo_4);
					AnalyticsManager.instance.FtueStepEvent();
				} else if(PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.ApareceReady_5)){
					PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceGo_5);
					AnalyticsManager.instance.FtueStepEvent();
				} else if(PersistentDataObject.instance.GetFtueStep().Equals(FTUE_STEP_NAME.ApareceReady_6)){
					PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.ApareceGo_6);
					AnalyticsManager.instance.FtueStepEvent();
				}
				generalMessage.ChangeMessage(type, go, 0.2f, 0.5f);
			break;
			// LAST_WAVE and WAVES show nothing, but they still reach the wait on generalMessage
			// below. Their callback therefore runs once that message is no longer showing.
			case MESSAGE_TYPE.LAST_WAVE:
				
			break;
			case MESSAGE_TYPE.WAVES:
				
			break;
			case MESSAGE_TYPE.DEATHS:
				// The int overload of Random.Range excludes the upper bound, so any index from 0
				// to Length-1 can be picked. This means deaths must not be empty.
				generalMessage.ChangeMessage(type, deaths[UnityEngine.Random.Range(0, deaths.Length)], 1f, 2f, 2f, true);
			break;
			case MESSAGE_TYPE.SKULLSHOT:
				// Viewport coordinates run from 0 to 1. Subtracting 0.5 centres them, and scaling
				// by the canvas size gives a local offset in canvas units. For example, viewport
				// (0.75, 0.5) on an 800-wide canvas becomes x = 200, y = 0.
				fixedPos = LevelSettings.instance.gameCamera.WorldToViewportPoint(position);
				fixedPos.x -= 0.5f;
				fixedPos.y -= 0.5f;
				// Take hands out a pooled instance, which is activated here and released again by
				// WaitForMessageEnd.
				skullshotMsg = skullshotMessages.Take();
				skullshotMsg.gameObject.transform.localPosition = new Vector3(fixedPos.x * LevelSettings.instance.guiManager.canvasRect.width, fixedPos.y * LevelSettings.instance.guiManager.canvasRect.height, 0f);
				skullshotMsg.gameObject.SetActive(true);
				skullshotMsg.ChangeMessage(type, skullShot, 0.3f, 1f, 1.2f);
			break;
			case MESSAGE_TYPE.DAMAGE:
				// Damage numbers are skipped once the player is dead, and so is the wait below.
				if(!LevelSettings.instance.characterController.IsDead()){
					fixedPos = LevelSettings.instance.gameCamera.WorldToViewportPoint(position);
					fixedPos.x -= 0.5f;
					fixedPos.y -= 0.5f;
					damageMsg = damageMessages.Take();
					damageMsg.gameObject.transform.localPosition = new Vector3(fixedPos.x * LevelSettings.instance.guiManager.canvasRect.width, fixedPos.y * LevelSettings.instance.guiManager.canvasRect.height, 0f);
					damageMsg.gameObject.SetActive(true);
					damageMsg.ChangeMessage(type, amount, 0.3f, 1f, critical);
				}
			break;		
		}
		// SKULLSHOT and DAMAGE wait on the instance just taken, and every other type waits on
		// generalMessage.
		if(type.Equals(MESSAGE_TYPE.SKULLSHOT)){
			StartCoroutine(WaitForMessageEnd(skullshotMsg, callback));
		} else if(type.Equals(MESSAGE_TYPE.DAMAGE)){
			if(!LevelSettings.instance.characterController.IsDead())
				StartCoroutine(WaitForMessageTextEnd(damageMsg, callback));
		} else {
			StartCoroutine(WaitForMessageEnd(generalMessage, callback));
		}
	}

	/// <summary>
	/// This polls once per frame until isShowing turns false. Only SKULLSHOT messages go back to
	/// their pool, since generalMessage is not pooled, and the callback, if given, runs last.
	/// </summary>
	IEnumerator WaitForMessageEnd(Message msg, Action callback){
		WaitForEndOfFrame messageWaitTime = new WaitForEndOfFrame();		
		while(msg.isShowing){
			yield return messageWaitTime;
		}
		if(msg.type.Equals(MESSAGE_TYPE.SKULLSHOT)){
			skullshotMessages.Release(msg);
		}		
		if(callback != null)
			callback();
	}

	/// <summary>
	/// This is the same wait for damage text, returning the instance to the damage pool before
	/// running the callback.
	/// </summary>
	IEnumerator WaitForMessageTextEnd(MessageText msg, Action callback){
		WaitForEndOfFrame messageWaitTime = new WaitForEndOfFrame();		
		while(msg.isShowing){
			yield return messageWaitTime;
		}
		if(msg.type.Equals(MESSAGE_TYPE.DAMAGE)){
			damageMessages.Release(msg);
		}		
		if(callback != null)
			callback();
	}

	/// <summary>
	/// Each case shows its message and starts the next step from the callback, so READY leads to
	/// AIM, then GO, and GO ends by putting the character in READY state. All other types do
	/// nothing here.
	/// </summary>
	public void NextMessageAction(MESSAGE_TYPE msg){
		switch(msg){
			case MESSAGE_TYPE.READY:
				ShowMessage(MESSAGE_TYPE.READY,()=>{
					NextMessageAction(MESSAGE_TYPE.AIM);
				});				
			break;
			case MESSAGE_TYPE.AIM:
				ShowMessage(MESSAGE_TYPE.AIM,()=>{
					NextMessageAction(MESSAGE_TYPE.GO);
				});				
			break;
			case MESSAGE_TYPE.GO:
				ShowMessage(MESSAGE_TYPE.GO,()=>{
					LevelSettings.instance.characterController.ChangeState(CHARACTER_STATE.READY);
				});
			break;
			case MESSAGE_TYPE.LAST_WAVE:
			
			break;
			case MESSAGE_TYPE.WAVES:
			
			break;
			case MESSAGE_TYPE.DEATHS:
			
			break;
			case MESSAGE_TYPE.SKULLSHOT:
			
			break;
			case MESSAGE_TYPE.DAMAGE:
			

			break;			
		}
	}
}
