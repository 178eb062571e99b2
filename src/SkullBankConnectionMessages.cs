/*
 * Shows the shop's connection messages through TutorialGUIFactory. Init must run first: it
 * initializes the factory and builds a waiting message and a no-connection message from text keys.
 * The waiting message is shown with interaction disabled and the failure message with it enabled.
 * Destroy frees both messages and turns interaction back on.
 */
using UnityEngine;

public static class SkullBankConnectionMessages
{
	static GUIMessageData msgWaitingForConnection;
	static GUIMessageData msgNoConnection;

	public static void Init()
	{
		TutorialGUIFactory.Init();
		msgWaitingForConnection 	= CreateMsg();
		msgWaitingForConnection.textKey 	= "MESSAGE_SHOP_WAITING_CONNECTION";
		msgNoConnection		= CreateMsg();
		msgNoConnection.textKey 	= "MESSAGE_SHOP_NO_CONNECTION";
	}
	
	public static void Destroy()
	{
		msgWaitingForConnection.Destroy();
		msgNoConnection.Destroy();

		TutorialGUIFactory.EnableInteractionInMessage();
	}
	
	public static void ShowWaitingForConnectionMessage()
	{
		TutorialGUIFactory.DisableInteractionInMessage();
		TutorialGUIFactory.ShowMessage(msgWaitingForConnection);
	}
	
	public static void ShowConnectionFailedMessage()
	{
		TutorialGUIFactory.EnableInteractionInMessage();
		TutorialGUIFactory.ShowMessage(msgNoConnection);
	}

	public static void  HideMessage()
	{
		TutorialGUIFactory.HideMessage();
	}

	/// <summary>
	/// Each start position is its end position plus a fixed vertical offset. On iPhone 4s the end
	/// is (150, 345) and the start is (150, 640); on iPad full the end is (330, 850) and the start
	/// is (330, 1536).
	/// </summary>
	static GUIMessageData CreateMsg()
	{
		const float delta_x_i4s		= 100;
		const float delta_y_i4s		= 295;
		const float delta_x_i5		= 200;
		const float delta_y_i5		= 295;
		const float delta_x_iPFull	= 280;
		const float delta_y_iPFull	= 800;
		
		GUIMessageData data = GUIMessageData.Create(0.6f, 0.8f);
		
		float x_pos = 50;
		float y_pos = 50;
		
		data.initPos.guiPosition_IPadFull	= new Vector2(x_pos + delta_x_iPFull,	y_pos + 686 + delta_y_iPFull);
		data.initPos.guiPosition_IPhone4s 	= new Vector2(x_pos + delta_x_i4s,	y_pos + 295 + delta_y_i4s);
		data.initPos.guiPosition_IPhone5 	= new Vector2(x_pos + delta_x_i5,	y_pos + 295 + delta_y_i5);
		
		data.endPos.guiPosition_IPadFull		= new Vector2(x_pos + delta_x_iPFull,	y_pos + 00 + delta_y_iPFull);
		data.endPos.guiPosition_IPhone4s 	= new Vector2(x_pos + delta_x_i4s,	y_pos + 00 + delta_y_i4s);
		data.endPos.guiPosition_IPhone5 		= new Vector2(x_pos + delta_x_i5,	y_pos + 00 + delta_y_i5);
		
		return data;
	}
}
