/*
 * Bridges game code and a voice and chat SDK reached through
 * ThirdPlatformManager.getSDKConfigInfo. Outgoing calls encode a type code and fields into one
 * delimited string, and SDKCallBack parses delimited replies from the SDK. Each public method
 * except the constructor first checks RefFunctionOpen.IsFunctionOpen(70) and does nothing, or
 * returns false or empty, when that check fails. The usual order is this: LoginYouMiChat stores
 * the room id and requests login, and a successful login reply triggers LoginChatRoom with that
 * id. Chat replies then fill voiceDic for GetVoicePath lookups, and UnInit logs out and resets the
 * shared state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

public class YouMiAPI : Singleton<YouMiAPI> {

	/// <summary>
	/// Cached microphone and speaker flags. GetMiState and GetSpeakerState set them from the SDK
	/// reply, the setters set them before sending, and UnInit sets them to false.
	/// </summary>
	public bool isMicrophoneOpen;
	public bool isLoudspeakerOpen;
	/// <summary>
	/// Music and sound-effect volumes that StopWinAudio restores; this class reads them but never
	/// assigns them.
	/// </summary>
	public float tempVoice;
	public float tempEffct;
	public bool isVoicePlay;
	//key 语音id，value 语音文件名
	private Dictionary<string,string> voiceDic = new Dictionary<string, string>();

	//聊天房间外的字符串
	private string serverChatRoomID = string.Empty;





	public YouMiAPI()
    {
    }

    public void Init()
    {	  
		// This gate is repeated in each public method, so nothing reaches the SDK while function
		// 70 is not open.
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		ClearChatFile ();
    }

    public void UnInit()
    {
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		// A non-empty room id means LoginYouMiChat has run, and both logouts send that id. That is
		// why the id is cleared only after they are sent.
		if(!string.IsNullOrEmpty(serverChatRoomID))
		{
			LoginOutYouMiChat();
			LoginOutChatRoom();
		}
		voiceDic.Clear ();
		serverChatRoomID = string.Empty;
		isMicrophoneOpen = false;
		isLoudspeakerOpen = false;
		ClearChatFile ();
    }


	//U3D C#回调
	public void SDKCallBack(string _callbackMsg)
	{

		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		CatDebugger.Log ("SDKCallBack" + _callbackMsg);

		// A reply may use the request header separator. Folding it into ';__;' lets one Split give
		// the type followed by the fields, for example '2;_;_;a;__;b' becomes ['2','a','b'].
		_callbackMsg = _callbackMsg.Replace(";_;_;",";__;");
		string[] splitS = _callbackMsg.Split(new string[]{";__;"},StringSplitOptions.None);
		// int.Parse throws on a non-numeric first field. A number with no case below, such as 5,
		// matches nothing and is ignored.
		YOUMISDKCALLBACKType callBackType = (YOUMISDKCALLBACKType)int.Parse(splitS[0]);
		switch(callBackType)
			
		{
		// A success reply (exactly two fields, the second '1') moves straight on to the
		// out-of-room chat login, which uses the id stored by LoginYouMiChat.
		case YOUMISDKCALLBACKType.YouMiSDKCALLBACK_IM_LoginChat:
			if(splitS != null && splitS.Length == 2  && splitS[1].Equals("1"))
			{
				Singleton<YouMiAPI>.Instance.LoginChatRoom ();
			}else
			{
				CatDebugger.Log("语音登录失败");
			}
			break;
		case YOUMISDKCALLBACKType.YouMiSDKCALLBACK_IM_LoginChatRoom:
			if(splitS != null && splitS.Length == 2 && splitS[1].Equals("1"))
			{
			}
			break;
		case YOUMISDKCALLBACKType.YouMiSDKCALLBACK_IM_Chat:
			// In a chat reply, field 4 is used as the message id and field 2 as the stored voice
			// value. Field 5 is compared with the local player id, and field 6 is forwarded.
			if(splitS != null && splitS.Length >= 6)
			{
				for(int i = 0 ; i < splitS.Length ; i++)
				{
					CatDebugger.Log(i + splitS[i]);
				}
				// The first value for a message id is kept. A repeated id is skipped, which also
				// keeps Dictionary.Add from throwing.
				if(!voiceDic.ContainsKey(splitS[4]))
				{
					CatDebugger.Log("voiceDicKEy" + splitS[4] + "Vale" + splitS[2]);
					voiceDic.Add(splitS[4],splitS[2]);
				}
				// Field 5 exists because this block needs at least six fields, and a seventh field
				// is required before SendVoice fires. SendVoice fires only when field 5 equals the
				// local player's id.
				if(splitS[5].Equals(Singleton<CharacterMgr>.Instance.PlayerId.Value.ToString()) && splitS.Length >= 7)
				{
					WinMsg.SendMsg(WinMsgType.SendVoice,splitS[4],splitS[6]);
				}
			}
			break;
		case YOUMISDKCALLBACKType.YouMiSDKCALLBACK_IM_MicrophoneVolume:
			break;
		case YOUMISDKCALLBACKType.YouMiSDKCALLBACK_IM_TranslateText:
			break;
		case YOUMISDKCALLBACKType.YouMiSDKCALLBACK_Talk_LoginChatRoom:
			if(splitS != null && splitS.Length == 2 && splitS[1].Equals("1"))
			{
			}
			break;
		}

	}

	/// <summary>
	/// Builds 'YOUMI;_;_;&lt;type&gt;' and appends ';__;&lt;data&gt;' when data is non-empty. For
	/// example, type 9 with data 'x;__;y;__;z' gives 'YOUMI;_;_;9;__;x;__;y;__;z'. It returns the
	/// SDK's reply string.
	/// </summary>
	private string UnityCallBack(int jalriZoAPIType , string data = "")
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return string.Empty;
		if (string.IsNullOrEmpty (data)) 
		{
			return Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo (ThirdPlatformType.YOUMI.ToString () + ";_;_;" + jalriZoAPIType);
		} 
		else
		{
			return Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo (ThirdPlatformType.YOUMI.ToString () + ";_;_;" + jalriZoAPIType + ";__;" + data);
		}
	}

	/// <summary>
	/// 是否开启游密
	/// </summary>
	/// <param name="isOpen">If set to <c>true</c> is open.</param>
	public void IsOpenYouMi(bool isOpen)
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		// The same flag goes to the IM part first, then to the Talk part.
		string data = isOpen ? "1" : "0";
		UnityCallBack ((int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_IM_Enable,data);
		UnityCallBack ((int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_Talk_Enable,data);
	}

	/// <summary>
	/// U3D初始化游密
	/// </summary>
	public void YouMiInIt()
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		// Initialises IM, then Talk, then clears stored chat files.
		UnityCallBack ((int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_IM_Init);
		UnityCallBack ((int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_Talk_Init);
		ClearChatFile();
	}

	/// <summary>
	/// 获取麦克风状态：true 开启；false 未开启
	/// </summary>
	/// <returns><c>true</c>, if mi state was gotten, <c>false</c> otherwise.</returns>
	public bool GetMiState()
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return false;
		string data = UnityCallBack((int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_Talk_GetMiState);

		// Any reply other than exactly '1' counts as off, and the result is cached in
		// isMicrophoneOpen.
		isMicrophoneOpen = data.Equals("1");
		CatDebugger.Log("YouMiAPIAccessType.UNITYCALLBACK_YouMi_Talk_GetMiState +" , data);
		return isMicrophoneOpen ;
	}

	/// <summary>
	/// 获取扬声器状态：true 开启；false 未开启
	/// </summary>
	/// <returns><c>true</c>, if speaker state was gotten, <c>false</c> otherwise.</returns>
	public bool GetSpeakerState()
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return false;
		string data = UnityCallBack((int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_Talk_GetSpeakerState);
		// As with the microphone, only '1' counts as on, and the result is cached.
		isLoudspeakerOpen = data.Equals("1");
		CatDebugger.Log("YouMiAPIAccessType.UNITYCALLBACK_YouMi_Talk_GetSpeakerState +" , data);
		return isLoudspeakerOpen  ;
	}

	/// <summary>
	/// 设置麦克风状态
	/// </summary>
	/// <param name="isOpen">If set to <c>true</c> is open.</param>
	public void SetMiState(bool isOpen)
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		string data = isOpen ? "1" : "0";
		// The cached flag changes before the request is sent, whatever the SDK replies.
		isMicrophoneOpen = isOpen;
		UnityCallBack ((int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_Talk_SetMiState ,data);
	}

	/// <summary>
	/// 设置扬声器状态
	/// </summary>
	/// <param name="isOpen">If set to <c>true</c> is open.</param>
	public void SetSpeakerState(bool isOpen)
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		string data = isOpen ? "1" : "0";
		isLoudspeakerOpen = isOpen;
		UnityCallBack ((int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_Talk_SetSpeakerState,data);
	}

	/// <summary>
	/// 加入实时语音聊天房间
	/// </summary>
	/// <param name="roleId">角色ID</param>
	public void LoginRealtimeChatRoom(string roleId)
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		// The request is built inline, with the player id and roleId as two data fields; the reply
		// is discarded.
		Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo (ThirdPlatformType.YOUMI.ToString () + ";_;_;" + (int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_Talk_LoginChatRoom + ";__;" + Singleton<CharacterMgr>.Instance.PlayerId.Value + ";__;" + roleId);
	}

	/// <summary>
	/// 退出实时语音聊天房间
	/// </summary>
	/// <param name="roleId">角色ID</param>
	public void LogoutRealtimeChatRoom(string roleId)
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		// Uses the same field layout as LoginRealtimeChatRoom, with the logout type code.
		Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo (ThirdPlatformType.YOUMI.ToString () + ";_;_;" + (int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_Talk_LogoutChatRoom + ";__;" + Singleton<CharacterMgr>.Instance.PlayerId.Value +";__;" +roleId);

	}

	/// <summary>
	/// 无论私聊或者房间外聊天 都要先登录游密
	/// </summary>
	public void LoginYouMiChat()
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		// The room id is ServerIP, ServerPoint and ServerID joined together with every '.'
		// removed. It is set before the login request because the success callback passes it to
		// LoginChatRoom.
		serverChatRoomID = ThirdPlatformConfig.ServerIP + ThirdPlatformConfig.ServerPoint + ThirdPlatformConfig.ServerID;
		serverChatRoomID = serverChatRoomID.Replace(".", string.Empty);
		Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo (ThirdPlatformType.YOUMI.ToString () + ";_;_;" + (int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_IM_LoginChat + ";__;" + Singleton<CharacterMgr>.Instance.PlayerId.Value);
	}

	/// <summary>
	/// 登出游密时调用
	/// </summary>
	public void LoginOutYouMiChat()
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo (ThirdPlatformType.YOUMI.ToString () + ";_;_;" + (int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_IM_LogoutChat + ";__;" + Singleton<CharacterMgr>.Instance.PlayerId.Value);

	}

	/// <summary>
	/// 登录房间外聊天
	/// </summary>
	public void LoginChatRoom()
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		// Sends serverChatRoomID, which is empty if LoginYouMiChat has not run.
		Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo (ThirdPlatformType.YOUMI.ToString () + ";_;_;" + (int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_IM_LoginChatRoom +";__;" + serverChatRoomID);

	}

	/// <summary>
	/// 登出房间外聊天
	/// </summary>
	public void LoginOutChatRoom()
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo (ThirdPlatformType.YOUMI.ToString () + ";_;_;" + (int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_IM_LogoutChatRoom + ";__;" + serverChatRoomID);
	}

	/// <summary>
	/// The first field of a chat call (GoingChat's isOpenChat): what the voice recorder does.
	/// </summary>
	public static class YouMiType
	{
		/// <summary>Drops the recording.</summary>
		public const int Cancle = 0;
		/// <summary>Starts recording.</summary>
		public const int Start = 1;
		/// <summary>Stops and sends the recording.</summary>
		public const int Send = 2;
	}

	/// <summary>
	/// 进入聊天时
	/// </summary>
	/// <param name="isOpenChat">Is open chat.</param>
	/// <param name="privateOrRoom">Private or room. 1 私聊 2 房间外聊天</param>
	public void GoingChat(int isOpenChat , string privateOrRoom)
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		// For example, GoingChat(YouMiType.Start, "2") with room id 'r1' sends the data
		// '1;__;2;__;r1'.
		string data = isOpenChat + ";__;" + privateOrRoom + ";__;" + serverChatRoomID;
		UnityCallBack((int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_IM_Chat ,data );
	}

	/// <summary>
	/// 播放语音
	/// </summary>
	/// <param name="_voice">_voice文件名</param>
	public void PlayAudio(string _voice)
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		UnityCallBack((int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_IM_PlayAudio,_voice);
	}

	public void StopAudio()
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		// Empty data sends only the header, with no trailing separator.
		UnityCallBack((int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_IM_stopPlay ,string.Empty);
	}

	public void StopWinAudio()
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		StopAudio ();
		// After playback stops, music and effect volumes are set back to tempVoice and tempEffct.
		SingletonMonoBehaviour<SoundManager>.Instance.SetMusicVolumn (Singleton<YouMiAPI>.Instance.tempVoice);
		SingletonMonoBehaviour<SoundManager>.Instance.SetSoundEffectVolumn (Singleton<YouMiAPI>.Instance.tempEffct);
	}

	/// <summary>
	/// 获取保存的路径
	/// </summary>
	/// <returns>The voice path.</returns>
	/// <param name="msgId">Message identifier.</param>
	public string GetVoicePath(string msgId)
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return string.Empty;
		string path = string.Empty;
		// TryGetValue sets path to null on a miss, so an unknown id gives null while a failed gate
		// gives an empty string.
		voiceDic.TryGetValue (msgId, out path);
		return path;
	}

	/// <summary>
	/// 清除聊天文件
	/// </summary>
	public void ClearChatFile()
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		UnityCallBack((int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_IM_ClearChatFile,string.Empty);
	}
	//翻译
	public void TranslateText(string needTranslateStr , string originalCode , string targetCode)
	{
		if(!RefFunctionOpen.IsFunctionOpen(70))
			return;
		// The fields go in the order text, source code, target code.
		string data = needTranslateStr + ";__;" + originalCode + ";__;" +targetCode;
		UnityCallBack((int)YouMiAPIAccessType.UNITYCALLBACK_YouMi_IM_TranslateText,data);
	}

	/// <summary>
	/// Values of the first field of an SDK reply; 5 and 6 have no member here.
	/// </summary>
	private enum YOUMISDKCALLBACKType
	{
		YouMiSDKCALLBACK_IM_LoginChat = 0,																						//登录聊天
		YouMiSDKCALLBACK_IM_LoginChatRoom = 1,																					//登录房间
		YouMiSDKCALLBACK_IM_Chat = 2,																							//聊天
		YouMiSDKCALLBACK_IM_TranslateText = 3,
		YouMiSDKCALLBACK_Talk_LoginChatRoom = 4,																				//实时语音房间登录
		YouMiSDKCALLBACK_IM_MicrophoneVolume = 7 																				//音量

		
	}

	/// <summary>
	/// Codes sent as the second header field of each request; changing a number changes what the
	/// SDK receives.
	/// </summary>
	private enum YouMiAPIAccessType{
		//游密JALRIZO 回调服务端
		UNITYCALLBACK_YouMi_IM_Enable = 0,																							//是否开启游密
		UNITYCALLBACK_YouMi_IM_Init = 1,																						//U3D初始化游密
		UNITYCALLBACK_YouMi_IM_LoginChat = 2,																					//无论私聊或者房间外聊天，都要先登录游密
		UNITYCALLBACK_YouMi_IM_LogoutChat = 3,																					//登出游密
		UNITYCALLBACK_YouMi_IM_LoginChatRoom = 4,																				//登录房间外聊天
		UNITYCALLBACK_YouMi_IM_LogoutChatRoom = 5,																				//登出房间外聊天
		UNITYCALLBACK_YouMi_IM_Chat = 6,																						//聊天  参数1、是否开启 参数2 是私聊或者房间外聊天;参数3：房间id
		UNITYCALLBACK_YouMi_IM_PlayAudio = 7,																					//播放语音
		UNITYCALLBACK_YouMi_IM_ClearChatFile = 8,																				//清除聊天文件
		UNITYCALLBACK_YouMi_IM_TranslateText = 9,
		
		UNITYCALLBACK_YouMi_Talk_Enable = 10,																					//是否开启语音
		UNITYCALLBACK_YouMi_Talk_Init = 11,																						//初始化
		UNITYCALLBACK_YouMi_Talk_LoginChatRoom = 12,																			//加入语音聊天
		UNITYCALLBACK_YouMi_Talk_LogoutChatRoom = 13,																			//退出语音聊天
		UNITYCALLBACK_YouMi_Talk_GetMiState = 14,																				//获取麦克风状态
		UNITYCALLBACK_YouMi_Talk_GetSpeakerState = 15,																			//获取扬声器状态
		UNITYCALLBACK_YouMi_Talk_SetMiState = 16,																				//设置麦克风状态
		UNITYCALLBACK_YouMi_Talk_SetSpeakerState = 17,																			//设置扬声器状态
		UNITYCALLBACK_YouMi_Talk_Pause = 18,																					//暂停语音
		UNITYCALLBACK_YouMi_Talk_Resume = 19,																					//恢复语音
		UNITYCALLBACK_YouMi_IM_stopPlay = 20,
		UNITYCALLBACK_YouMi_IM_MicrophoneVolume = 21,
	}
	
}
