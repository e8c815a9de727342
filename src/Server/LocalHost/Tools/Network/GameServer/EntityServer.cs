/*
 * Sends game requests to the server as JSON over a DataConnector and turns the JSON replies back
 * into typed packages. Most public methods build a request package and call PrepareRequest, which
 * blocks the calling thread while it connects, sends and polls for the reply. They then record an
 * outcome code and the reply through SetMessage and return one field of that reply.
 * RetrieveGoodsData, RequestCollectionRewardBT and RequestWheelReward instead go through
 * DoSomethingMT, which starts RunConnection on a worker thread and has to be called again until
 * the reply arrives. m_locking, m_usingType, m_asyncType and m_retPackage carry that state between
 * the calls and the thread. While a worker is busy, blocking requests and new background requests
 * are refused with SRT_OtherRequesting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Net.Sockets;
using Newtonsoft.Json;
using UnityEngine;


/// <summary>
/// 遊戲伺服器類。將各項請求封包送至伺服器，並取得伺服器返回的封包。
/// </summary>
public class EntityServer : BasicServer
{
	/// <summary>
	/// Transport used by every request. It is created by Initialize and dropped by Close, and
	/// requests use it without a null check, so Initialize has to run before the first request and
	/// again after any Close.
	/// </summary>
	DataConnector m_connector = null;
    /// <summary>
    /// Set by PrepareRequestBT when it starts a worker thread and cleared by RunConnection when
    /// that worker ends, whether it succeeds or fails. While it is set, PrepareRequest and
    /// PrepareRequestBT both refuse to send.
    /// </summary>
    bool          m_locking   = false;

    /// <summary>
    /// Request handed from PrepareRequestBT to the worker thread. RunConnection reads it once, when
    /// it begins.
    /// </summary>
    BasePackage      m_deliveringMessage = null;
    /// <summary>
    /// Written by RunConnection as SRT_Timeout or SRT_Failed, and reported by DoSomethingMT when it
    /// sees AT_Failed.
    /// </summary>
    ServerReturnType m_asyncFailure      = ServerReturnType.SRT_Failed;  // 背景請求失敗的原因
    /// <summary>
    /// Package type of the background request that DoSomethingMT is tracking; NotAvailable means
    /// none. Callers of DoSomethingMT compare it with NotAvailable after a non-null return to know
    /// the reply is final.
    /// </summary>
    protected PackageType  m_usingType         = PackageType.NotAvailable;


    /// <summary>
    /// Only code in the same assembly can create an instance, and Initialize must then be called
    /// before any request.
    /// </summary>
    internal EntityServer() { }

    /// <summary>初始化連線。</summary>
    public override void Initialize(bool forUnity = true)
    {
		// m_forUnity decides whether PrepareRequest locks user input through MainGameRoot and
		// whether debug output is saved with SaveDebug after each exchange.
		m_forUnity = forUnity;
		// An existing connector is kept, so calling Initialize a second time changes only
		// m_forUnity and does not replace the transport.
		if( null == m_connector )
			m_connector = new DataConnector();
    }

     /// <summary>關閉現有連線。</summary>
    public override void Close()
    {
        m_connector.Closed(false);
        // After this the field is null. The next request dereferences it directly, so a new
        // Initialize call must come first.
        m_connector = null;
    }


    /// <summary>
    /// Polling wrapper for background requests, meant to be called repeatedly with the same type
    /// until it returns a package. The first call for a type that is not being tracked starts the
    /// worker thread, and later calls only read the state that RunConnection writes. It returns
    /// null while pending, on failure and when refused, and sets a message each time, so callers
    /// tell these cases apart by the message and by m_usingType.
    /// </summary>
    BasePackage DoSomethingMT<T>(PackageType type, BasePackage data) where T : BasePackage
    {
        // A type other than the tracked one means a new request. It is started unless a worker is
        // still busy or m_retPackage still holds an earlier reply.
        if( type != m_usingType )
        {
            bool behavior = PrepareRequestBT<T>(send: data);
            if( false == behavior )
            {
                // The refusal leaves m_usingType untouched, so a request that is already being
                // tracked keeps its slot and can still be collected.
                SetMessage(type: ServerReturnType.SRT_OtherRequesting);
                return null;
            }
            else
                m_usingType = type;
        }

        // PrepareRequestBT sets AT_Pending before the thread starts, so the call that starts a
        // request normally lands on the pending branch and returns null.
        switch( m_asyncType )
        {
        case AsyncType.AT_Pending:
            // Pending only sets the message and falls through to the final null. m_usingType stays
            // set, so the next call with the same type skips the start step and just checks again.
            SetMessage(type: ServerReturnType.SRT_Pending);
            break;
        case AsyncType.AT_Failed:
            // The failure reason comes from m_asyncFailure, which RunConnection wrote before it
            // switched the state to AT_Failed.
            SetMessage(type: m_asyncFailure);
            // Clearing the tracked type means the next call with this type starts a fresh request
            // instead of reporting the same failure again.
            m_usingType = PackageType.NotAvailable;
            return null;
        case AsyncType.AT_OK:
            // The reply is handed over through GetRetPackage, and m_usingType is then cleared.
            // Callers use that cleared value to accept the returned package as the final result.
            BasePackage get = GetRetPackage();
            SetMessage(data: get);
            m_usingType = PackageType.NotAvailable;
            return get;
        }

        // Reached on the pending branch and for any m_asyncType value that the switch does not
        // list.
        return null;
    }

    /// <summary>
    /// 以發送的封包得到接收的封包。須等待接收完成才會返回該封包物件。設計上為了轉場畫面須在UI執行緒中執行，有極大的可能會有
    /// 連線等待。
    /// </summary>
    /// <param name="send">參數輸入欲發送的封包對象。</param>
    /// <returns>類型T的封包對象。</returns>
    T PrepareRequest<T>(BasePackage send) where T : BasePackage
    {
        // Only a background request sets m_locking. Refusing here keeps a blocking request off the
        // connector while the worker thread is using it.
        if( m_locking )
        {
            SetMessage(type: ServerReturnType.SRT_OtherRequesting);
            return null;
        }

		// Input stays locked for the whole exchange. The finally block unlocks it on every exit,
		// including the early success return and any exception.
		if( m_forUnity )
			MainGameRoot.LockUserControl();

        m_connector.Debug("prepareRequest--" + send.type);
        // Poll budget of 100 polls at 100 ms each, about ten seconds before the response check
        // below. A value at or below zero when the method falls out of the try block is reported
        // as a timeout.
        int retryTime = 100;
        try
		{
            // The whole package, including its type field, is serialized, and the reply text is
            // later deserialized straight into T.
            string permitted = JsonConvert.SerializeObject(send);
            int    errorCode;

			// Connects only when not already connected. When this condition is false, TryConnect
			// has run and set errorCode, and a negative code is turned into a timeout further
			// down.
			if( m_connector.IsConnected() || m_connector.TryConnect(out errorCode) == 1)
			{
				// Any send result other than 1 counts as not sent.
				if( m_connector.SendMessage(permitted, out errorCode) == 1)
				{
					string getInfo = string.Empty;
					// Each pass sleeps before it polls, so even an immediate reply is picked up no
					// sooner than 100 ms after the send.
					while(true)
					{
						Thread.Sleep(100);
                        --retryTime;
                        // A null from GetPackage means no reply yet. Any non-null string is taken
                        // as the complete reply.
                        getInfo = m_connector.GetPackage();
						if(null != getInfo)	// 得到資料
						{
							// The connector is closed before the reply is parsed. The next request
							// checks IsConnected again and reconnects through TryConnect when
							// needed.
							m_connector.Closed(false);
							// Text that is not valid JSON makes the deserializer throw out of the
							// method. Only the finally block runs, and no message is set.
							T  sendData = JsonConvert.DeserializeObject<T>(getInfo);
                            m_connector.Debug("getData -- " + sendData.type);
                            if( null != sendData && sendData is ReturnPlayerData )
                            {
                                ReturnPlayerData data = sendData as ReturnPlayerData;
                                if( null == data.playerData )
                                    Console.Write("");
                            }
                            // The success path returns without calling SetMessage; every caller
                            // sets the outcome code and data itself.
                            return sendData;
						}
						else if( false == m_connector.IsConnected() )	// 連線中斷了
						{
                            // A dropped connection ends polling with retryTime still positive,
                            // which the code after the try block reports as SRT_Failed rather than
                            // SRT_Timeout.
                            m_connector.Debug("disconnected-- " + m_connector.IsConnected());
                            break;
						}
                        else if( retryTime <= 0 )
                        {
                            // When the budget is spent but HasResponse reports that the server
                            // side is still handling the request, the budget is refilled. For
                            // example, after 100 empty polls (about 10 s) it is reset to 100, so a
                            // reply that arrives 15 s after the send is still accepted.
                            if( m_connector.HasResponse() )  
                            {
                                // 會有等待伺服器後端返回的情況。
                                retryTime = 100;
                            }
                            else
                            {
                                // With no sign of progress the connector is closed and the loop
                                // ends with retryTime at 0, which becomes SRT_Timeout.
                                m_connector.Closed(false);
                                m_connector.Debug("timeout-- ");
                                break;
                            }
                        }
                    }
				}
                else
                if( errorCode < 0 )
                {
                    // A negative error code from SendMessage forces the timeout status. A failed
                    // send with a non-negative code leaves retryTime at 100 and is reported as
                    // SRT_Failed.
                    retryTime = -1;
                }
			}
            else
            if( errorCode < 0 )
            {
				// The same rule for TryConnect: a negative code is reported as a timeout, any
				// other failed connect as SRT_Failed.
				retryTime = -1;
			}
		}
        finally
        {
            // Writes a blank line after each exchange, so the debug log has one block per request.
            m_connector.Debug(Environment.NewLine);
			if( m_forUnity )
			{
            	// SaveDebug and the unlock run only in Unity mode, which matches the lock taken at
            	// the top.
            	m_connector.SaveDebug();
				MainGameRoot.UnlockUserControl();
			}
        }

        // Only failures get here. For example, retryTime 0 after the timeout branch or -1 after a
        // negative error code gives SRT_Timeout. A disconnect at retryTime 60, or a failed send
        // with error code 3, gives SRT_Failed.
        SetMessage( retryTime <= 0 ? ServerReturnType.SRT_Timeout : ServerReturnType.SRT_Failed);
        return null;
	}


    /// <summary>
    /// Starts a background request and returns at once. True means a worker thread was started, and
    /// the reply is then collected through DoSomethingMT.
    /// </summary>
    bool PrepareRequestBT<T>(BasePackage send) where T:BasePackage
    {
        // Refuses while a worker is running, or while m_retPackage still holds a reply that has
        // not been taken.
        if( m_locking || null != m_retPackage )
            return false;

        // The request, the pending state and the lock are all set before the thread starts, so
        // RunConnection and later DoSomethingMT calls find them in place.
        m_deliveringMessage = send;
        m_asyncType         = AsyncType.AT_Pending;
        m_locking           = true;
        // A new thread for each request. It is not kept, joined or stopped, and RunConnection
        // reports back only through the shared fields.
        Thread connecting   = new Thread( RunConnection<T> );
        connecting.Start();
        return true;
    }

    /// <summary>
    /// Worker body for PrepareRequestBT. It uses the same connect, send and poll sequence as
    /// PrepareRequest, but writes the outcome into m_retPackage, m_asyncType, m_asyncFailure and
    /// m_locking instead of returning it, and it never touches the input lock.
    /// </summary>
    void RunConnection<T>() where T : BasePackage
    {
        int retryTime  = 100;
        // The request is copied into a local once, so the rest of the method works with the
        // package that was current when the thread began.
        BasePackage el = m_deliveringMessage;


        m_connector.Debug("prepareRequest--" + el.type);
        try
        {
            string permitted = JsonConvert.SerializeObject(el);
            int    errorCode;

            if( m_connector.IsConnected() || m_connector.TryConnect(out errorCode) == 1)
            {
                if( m_connector.SendMessage(permitted, out errorCode) == 1)
                {
                    string getInfo = string.Empty;
                    // One 50 ms wait, after which the loop polls before it sleeps. The first check
                    // therefore comes 50 ms after the send, and each later one 100 ms after the
                    // previous.
                    Thread.Sleep(50);
                    while(true)
                    {
                        // The budget works as in PrepareRequest: 100 polls take about 50 ms plus
                        // 99 sleeps of 100 ms before the HasResponse check.
                        --retryTime;
                        getInfo = m_connector.GetPackage();
                        if(null != getInfo) // 得到資料
                        {
                            // As in the blocking path, the connector is closed before the reply
                            // text is parsed.
                            m_connector.Closed(false);
                            T sendData = JsonConvert.DeserializeObject<T>(getInfo);

                            m_connector.Debug("getData -- " + sendData.type);
                            // The reply is stored and the state set to AT_OK before m_locking is
                            // cleared. The lock is released last, after the result is already in
                            // place.
                            m_retPackage = sendData;
                            m_asyncType  = AsyncType.AT_OK;
                            m_locking    = false;
                            // Returning here skips the failure bookkeeping after the try block.
                            return;
                        }
                        else
                        if( false == m_connector.IsConnected() ) // 連線中斷了
                        {
                            m_connector.Debug("disconnected-- " + m_connector.IsConnected());
                            break;
                        }
                        // A plain if rather than else-if, but both branches above either return or
                        // break, so the budget check runs only when no reply came and the link is
                        // still up.
                        if( retryTime <= 0 )
                        {
                            // A refill here extends the background wait by another 100 polls,
                            // exactly as in PrepareRequest.
                            if( m_connector.HasResponse() )
                            {
                                // 會有等待伺服器後端返回的情況。
                                retryTime = 100;
                            }
                            else
                            {
                                // Without progress the connector is closed and the loop ends with
                                // retryTime at 0, which is stored as a timeout.
                                m_connector.Closed(false);
                                m_connector.Debug("timeout-- ");
                                break;
                            }
                        }

                        Thread.Sleep(100);
                    }
                }
                else
                if( errorCode < 0 )
                {
                    // A negative send error is stored as a timeout; other failed sends keep
                    // retryTime at 100 and become SRT_Failed.
                    retryTime = -1;
                }
            }
            else
            if( errorCode < 0 )
            {
                // The same mapping applies to a failed connect.
                retryTime = -1;
            }
        }
        finally
        {
            m_connector.Debug(Environment.NewLine);
            // There is no unlock here, because the background path never locked user input.
            if( m_forUnity )
            {
                m_connector.SaveDebug();
            }
        }
        // Same mapping as the blocking path: retryTime at or below zero gives SRT_Timeout and
        // anything else SRT_Failed. The value is stored so that DoSomethingMT can report it later.
        m_asyncFailure = retryTime <= 0 ? ServerReturnType.SRT_Timeout : ServerReturnType.SRT_Failed;
        // This SetMessage runs on the worker thread, while the blocking path and DoSomethingMT
        // call it on the caller's thread.
        SetMessage( m_asyncFailure );
        // Clearing m_retPackage lets PrepareRequestBT accept a new request. The state is set to
        // AT_Failed next, and the lock is released last, as on the success path.
        m_retPackage = null;
        m_asyncType  = AsyncType.AT_Failed;
        m_locking    = false;
    }

	/// <summary>
	/// Classifies a failed reply. A version that differs from
	/// DB_VersionManager.s_currentDataVersion gives SRT_VersionInvalid, and an equal one gives
	/// plain SRT_Failed. It is used only for requests that set version before sending.
	/// </summary>
	ServerReturnType CheckVersionType(BasePackage package)
	{
		if( package.version != DB_VersionManager.s_currentDataVersion )
			return ServerReturnType.SRT_VersionInvalid;
		else
			return ServerReturnType.SRT_Failed;
	}


	//=============================================================================================
	// Request
	//=============================================================================================

    /// <summary>輸入版號，得到版本檢查的狀態。</summary>
    public override ReturnCheckVersion RequestVersionComparison(int clientDataVersion, int clientPicVersion)
	{
        // Sends the client's data and picture versions, a fixed gameVersion, the zhTW language,
        // the Taiwan destination and the platform type as an int in commonInt. No player guid is
        // sent.
        CheckVersion new_Package = new CheckVersion() { type = PackageType.RequestVersionComparison
                                      , dataVersion  = clientDataVersion , picVersion    = clientPicVersion
                                      , gameVersion = 10001
                                      , language     = Settings.Language.zhTW
                                      , dests = Settings.GameDests.Taiwan
                                      , commonInt = (int)Macro.GetPlatformType()
        };

        // Blocking call. A null result keeps the timeout or failure status that PrepareRequest
        // set.
        ReturnCheckVersion ret_Package = PrepareRequest<ReturnCheckVersion>(send: new_Package);
        // 回傳值為空則表示連線中斷了。
        if( null != ret_Package )
        {
            // The status is set before the data message, and the initialize event is tracked only
            // after a reply was received.
            SetMessage(type: ServerReturnType.SRT_OK);
            SetMessage(data: ret_Package);
            UniCloudTools.Track(UniCloudType.initialize);
        }
        return ret_Package;
    }

    /// <summary>
    /// 輸入登錄玩家初始信息來建立新玩家。若回傳PlayerData物件為空(null)則表示連線中斷了。
    /// </summary>
    /// <param name="initCharacterID">參數輸入初始角色編號。</param>
    /// <param name="initNickname">參數輸入玩家暱稱。</param>
    /// <param name="result">參數輸出邀請碼的結果。</param>
    /// <param name="registerCode">參數輸入註冊碼。</param>
    /// <returns>玩家資料包(PlayerData)。失敗返回空值。</returns>
    public override PlayerData RequestNewPlayerData(short initCharacterID, string initNickname, ref InviteType result, string registerCode = null)
    {
        // The guid comes from MainGameRoot.s_playerGuid, not from a parameter. registerCode may be
        // null, which is its default value.
        NewPlayerData new_Package = new NewPlayerData() { guid = MainGameRoot.s_playerGuid
                                                         , type = PackageType.RequestNewPlayerData
                                                         , characterId = initCharacterID, nickname = initNickname, registerCode = registerCode };
        // The reply is read as ReturnPlayerData; its commonInt carries the invite outcome.
        ReturnPlayerData ret_Package = PrepareRequest<ReturnPlayerData>(send: new_Package);
        if( null != ret_Package )
        {
            // A reply without playerData counts as a refused creation. It gets SRT_DataExamFalse
            // and nothing is tracked.
            if( null != ret_Package.playerData )
            {
                // On success the signin, role_create and partner_create events are tracked in that
                // order, the last one keyed by the starting character id.
                UniCloudTools.Track(UniCloudType.signin, ret_Package.playerData.PlayerGuid.ToString(),
                                                         ret_Package.playerData.PlayerID.ToString(),
                                                         ret_Package.playerData.Level.ToString());
                SetMessage(type: ServerReturnType.SRT_OK);
                UniCloudTools.Track(UniCloudType.role_create);
                UniCloudTools.Track(UniCloudType.partner_create, initCharacterID.ToString());
            }
            else
                SetMessage(type: ServerReturnType.SRT_DataExamFalse);
            // result is taken from commonInt whether or not the player was created, so a refused
            // creation can still report an invite outcome.
            result = (InviteType)ret_Package.commonInt;
            SetMessage(data: ret_Package);
        }
        else
        {
            // Without a reply, result becomes InviteType.None, and the status stays the one
            // PrepareRequest set.
            result = InviteType.None;
        }
        // Only playerData is returned. A reply that refused creation and a lost connection both
        // give null, and the status tells them apart.
        return ret_Package == null ? null : ret_Package.playerData;
    }


    /// <summary>
    /// 得到GUID指定的玩家資料對象。若回傳PlayerData物件為空(null)則表示連線中斷了。
    /// </summary>
    /// <param name="playerGuid">參數輸入玩家的GUID。</param>
    /// <param name="init">參數指示是否為登入時的初次取得。</param>
    /// <returns>玩家資料包(PlayerData)。失敗返回空值。</returns>
    public override PlayerData RequestOldPlayerData(Guid playerGuid, bool init = false)
    {
        // The init flag travels in commonBool, so the server receives it alongside the guid.
        BasePackage new_Package = new BasePackage() { type = PackageType.RequestOldPlayerData, guid = playerGuid, commonBool = init };
        ReturnPlayerData ret_Package = PrepareRequest<ReturnPlayerData>(send: new_Package);
        if( null != ret_Package )
        {
            
            if( null != ret_Package.playerData )
            {
                // The signin event is tracked only for the first fetch at login; later refreshes
                // of the same player skip it.
                if( init )
                UniCloudTools.Track(UniCloudType.signin, ret_Package.playerData.PlayerGuid.ToString(),
                                                         ret_Package.playerData.PlayerID.ToString(),
                                                         ret_Package.playerData.Level.ToString());
                SetMessage(type: ServerReturnType.SRT_OK);
            }
            else
                SetMessage(type: ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        // Both a refused lookup and a lost connection give null here, and the status tells them
        // apart.
        PlayerData rd = ret_Package == null ? null : ret_Package.playerData;
        if( null == rd )
            Console.Write("");
        return rd;
    }

    /// <summary>
    /// 得到綁定帳號指定的玩家資料對象。若回傳PlayerData物件為空(null)則表示連線中斷了。
    /// </summary>
    /// <param name="type">參數輸入綁定的類型。</param>
    /// <param name="account">參數輸入綁定的帳號。</param>
    /// <returns>玩家資料包(PlayerData)。失敗返回空值。</returns>
    public override PlayerData RequestBindingPlayerData(BindingType type, string account)
    {
        // No guid is sent; the binding type and account identify the player.
        BindingAccount new_Package = new BindingAccount() { type = PackageType.RequestBindingPlayerData,  bindingType = type, account = account };
        ReturnPlayerData ret_Package = PrepareRequest<ReturnPlayerData>(send: new_Package);
        if( null != ret_Package )
        {
            
            if( null != ret_Package.playerData )
            {
                // The signin event is tracked on every successful lookup, because this path is a
                // login.
                UniCloudTools.Track(UniCloudType.signin, ret_Package.playerData.PlayerGuid.ToString(),
                                                         ret_Package.playerData.PlayerID.ToString(),
                                                         ret_Package.playerData.Level.ToString());
                SetMessage(type: ServerReturnType.SRT_OK);
            }
            else
                SetMessage(type: ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.playerData;
    }

    /// <summary>
    /// Reuses the ChangeNickName package, with UniqueID placed in its nickname field. The reply is
    /// handled like RequestBindingPlayerData, including signin tracking.
    /// </summary>
    public override PlayerData RequestUniquePlayerData(string UniqueID)
    {
        ChangeNickName new_Package = new ChangeNickName() { type = PackageType.RequestUniquePlayerData, nickname = UniqueID};
        ReturnPlayerData ret_Package = PrepareRequest<ReturnPlayerData>(send: new_Package);
        if( null != ret_Package )
        {
            
            if( null != ret_Package.playerData )
            {
                UniCloudTools.Track(UniCloudType.signin, ret_Package.playerData.PlayerGuid.ToString(),
                                                         ret_Package.playerData.PlayerID.ToString(),
                                                         ret_Package.playerData.Level.ToString());
                SetMessage(type: ServerReturnType.SRT_OK);
            }  
            else
                SetMessage(type: ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.playerData;
    }

    public override bool UpdatePlatformInfo(Guid playerGuid, PlatformInfo pi)
    {
        // Besides the platform info, the device identifier from Unity's SystemInfo is sent as uid.
        UpdatePlatform new_Package = new UpdatePlatform() { type = PackageType.UpdatePlatformInfo, guid = playerGuid
                                                           , info = pi, uid = SystemInfo.deviceUniqueIdentifier };
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            // Usual convention for plain BasePackage replies: commonBool true gives SRT_OK, and
            // false gives SRT_DataExamFalse.
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        // Returns false both when the server refused and when no reply came; the status
        // distinguishes the two.
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override StagePreparationData RequestStagePreparationData(Guid playerGuid, int stageID)
    {
        // The stage id travels in commonInt.
        BasePackage new_Package = new BasePackage() { type = PackageType.RequestStagePreparationData
                                                    , guid = playerGuid
                                                    , commonInt = stageID };
        ReturnStagePreparationData ret_Package = PrepareRequest<ReturnStagePreparationData>(send: new_Package);
        if( null != ret_Package )
        {
            // Success is judged by whether stageData is present, not by commonBool.
            SetMessage(type: ret_Package.stageData == null ? ServerReturnType.SRT_DataExamFalse : ServerReturnType.SRT_OK);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.stageData;
    }

    public override bool UnlockCharacterID(Guid playerGuid, short charID, Currency cost)
    {
        // The cost is sent with the request and is not checked on the client.
        UnlockCharacter new_Package = new UnlockCharacter() { type = PackageType.UnlockCharacterID
                                                            , guid = playerGuid
                                                            , charId = charID
                                                            , cost = cost };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            // The partner_create event is tracked only after the server confirmed the unlock,
            // keyed by the character id.
            if( true == ret_Package.commonBool )
            {
                UniCloudTools.Track(UniCloudType.partner_create, charID.ToString());
                SetMessage(type: ServerReturnType.SRT_OK);
            }
            else
                SetMessage(type: ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool UnlockCharacterSlot(Guid playerGuid, short charID, short slot, Currency cost)
    {
        // Same as UnlockCharacterID with an added slot number.
        UnlockCharacterSlot new_Package = new UnlockCharacterSlot() { type = PackageType.UnlockCharacterSlot
                                                                    , guid = playerGuid
                                                                    , charId = charID
                                                                    , slot = slot
                                                                    , cost = cost };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            if( true == ret_Package.commonBool )
            {
                // Tracks the same partner_create event as UnlockCharacterID, keyed by character
                // and not by slot.
                UniCloudTools.Track(UniCloudType.partner_create, charID.ToString());
                SetMessage(type: ServerReturnType.SRT_OK);
            }
            else
                SetMessage(type: ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool SetCurrentCharacterByIDSlot(Guid playerGuid, short charID, short slot)
    {
        // Selects the character and slot in one request; the result is only the server's
        // commonBool.
        SetCurrentCharacter new_Package = new SetCurrentCharacter() { type = PackageType.SetCurrentCharacterByIDSlot
                                                                    , guid = playerGuid
                                                                    , charId = charID
                                                                    , slot = slot };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }


    public override bool ChangeNickname(Guid playerGuid, string nickname)
    {
        // The new name travels in the nickname field of ChangeNickName.
        ChangeNickName new_Package = new ChangeNickName() { type = PackageType.ChangeNickname
                                                          , guid = playerGuid
                                                          , nickname = nickname };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }
    public override bool ResetCharacter(Guid playerGuid,int cost)
    {
        // The cost travels in commonInt of a plain BasePackage.
        BasePackage new_Package = new BasePackage() { type = PackageType.ResetCharacter
                                                          , guid = playerGuid 
                                                          , commonInt = cost};

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool AddAttribute(Guid playerGuid, CharacterAttribute attribute)
    {
        // The whole attribute object is serialized with the request.
        AddAttribute new_Package = new AddAttribute() { type = PackageType.AddAttribute
                                                      , guid = playerGuid
                                                      , attribute = attribute };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool CommitDeck(Guid playerGuid, DeckData deckData)
    {
        // Sends the full deck data; only commonBool comes back.
        CommitDeck new_Package = new CommitDeck() { type = PackageType.CommitDeck
                                                  , guid = playerGuid                                                   
                                                  , deckData = deckData };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool CommitEquippedJewelry(Guid playerGuid, JewelryListData jewelryListData)
    {
        // Sends the full jewelry list; only commonBool comes back.
        CommitEquippedJewelry new_Package = new CommitEquippedJewelry() { type = PackageType.CommitEquippedJewelry
                                                                        , guid = playerGuid
                                                                        , jewelryListData = jewelryListData };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override int CombineJewelry(Guid playerGuid, int baseJewelryKey, int index, List<int> consumedKey)
    {
        // The base jewelry key, its index and the list of consumed keys go in one
        // ProcessingJewelry package.
        ProcessingJewelry new_Package = new ProcessingJewelry() { type = PackageType.CombineJewelry
                                                                , guid = playerGuid
                                                                , baseJewelryKey = baseJewelryKey
                                                                , index = index 
                                                                , consumedKey = consumedKey };
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            // Here commonInt carries the result and -1 marks failure. For example, a reply with
            // commonInt 12 gives SRT_OK and returns 12. Both a refusal and a lost connection
            // return -1, and only the status tells them apart.
            SetMessage(type: ret_Package.commonInt != -1 ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? -1: ret_Package.commonInt;
    }

    public override bool UpgradeJewelry(Guid playerGuid, int baseJewelryKey, int index)
    {
        // Uses the same ProcessingJewelry package as CombineJewelry, but leaves consumedKey unset.
        ProcessingJewelry new_Package = new ProcessingJewelry() { type = PackageType.UpgradeJewelry
                                                                , guid = playerGuid
                                                                , baseJewelryKey = baseJewelryKey
                                                                , index = index };
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false : ret_Package.commonBool;
    }

    public override bool DeleteJewelry(Guid playerGuid, int key)
    {
        // The jewelry key travels in commonInt.
        BasePackage new_Package = new BasePackage() { type = PackageType.DeleteJewelry
                                                    , guid = playerGuid
                                                    , commonInt = key };
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool SetTalent(Guid playerGuid, TalentData talentData)
    {
        // Sends the whole talent data; only commonBool comes back.
        SetTalent new_Package = new SetTalent() { type = PackageType.SetTalent
                                                , guid = playerGuid 
                                                , talentData = talentData };
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool SellCards(Guid playerGuid, DeckData cards)
    {
        // Reuses the CommitDeck package with type SellCards; the cards to sell go in deckData.
        CommitDeck new_Package = new CommitDeck() { type = PackageType.SellCards
                                                  , guid = playerGuid                                                   
                                                  , deckData = cards };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            if( true == ret_Package.commonBool )
            {
                // The command parameter is recorded only after a confirmed sale.
                UniCloudTools.SetCurrentCommandParam("SellCards", "SellCards");
                SetMessage(type: ServerReturnType.SRT_OK);
            }
            else
                SetMessage(type: ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool AddFriendRequest(Guid playerGuid, uint friendID)
    {
        // The target player id travels in friendId of the AddFriend package.
        AddFriend new_Package = new AddFriend() { type = PackageType.AddFriendRequest
                                                , guid = playerGuid
                                                , friendId = friendID  };



        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool AcceptFriendRequest(Guid playerGuid, uint friendID)
    {
        // The same AddFriend package with type AcceptFriendRequest.
        AddFriend new_Package = new AddFriend() { type = PackageType.AcceptFriendRequest
                                                , guid = playerGuid
                                                , friendId = friendID  };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if ( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false : ret_Package.commonBool;
    }
    public override bool RemoveFriend(Guid playerGuid, uint friendID)
    {
        // The same AddFriend package with type RemoveFriend.
        AddFriend new_Package = new AddFriend() { type = PackageType.RemoveFriend
                                                , guid = playerGuid
                                                , friendId = friendID  };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }
    public override bool RemoveRequest(Guid playerGuid, uint friendID)
    {
        // The same AddFriend package with type RemoveRequest.
        AddFriend new_Package = new AddFriend() { type = PackageType.RemoveRequest
                                                , guid = playerGuid
                                                , friendId = friendID  };
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    /// <summary>
    /// 設定欲增加好友上限。
    /// </summary>
    /// <param name="playerGuid">要變更好友上限的玩家guid。</param>
    /// <returns>成功或者是不成功</returns>
    public override bool AddFriendLimit(Guid playerGuid)
    {
        // Only the guid is sent.
        BasePackage new_Package = new BasePackage() { type = PackageType.AddFriendLimit
                                                    , guid = playerGuid };
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
            // The status and data are set first, and the command parameter is recorded only when
            // the server confirmed the change.
            if( ret_Package.commonBool )
            {
                UniCloudTools.SetCurrentCommandParam("AddFriendLimit", "ExtendFriendLimit");
            }
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override List<CharacterPackData> RequestFriendData(Guid playerGuid)
    {
        // Replies come as ReturnFriendData, whose friendData list is the result.
        BasePackage new_Package = new BasePackage() { type = PackageType.RequestFriendData
                                                    , guid = playerGuid};
        ReturnFriendData ret_Package = PrepareRequest<ReturnFriendData>(send: new_Package);
        if( null != ret_Package )
        {
            // A missing list gives SRT_DataExamFalse. An empty list is not null, so it still
            // counts as SRT_OK.
            SetMessage(type: ret_Package.friendData == null ? ServerReturnType.SRT_DataExamFalse : ServerReturnType.SRT_OK);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.friendData;
    }

    public override List<uint> RequestFriendList(Guid playerGuid)
    { 
        // Replies come as ReturnFriendID, a list of numeric ids rather than full character data.
        BasePackage new_Package = new BasePackage() { type = PackageType.RequestFriendList
                                                    , guid = playerGuid };
        ReturnFriendID ret_Package = PrepareRequest<ReturnFriendID>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.friendData == null ? ServerReturnType.SRT_DataExamFalse : ServerReturnType.SRT_OK);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.friendData;
    }

    public override List<CharacterPackData> RequestFriendRequestData(Guid playerGuid)
    {
        // Same reply type and status rule as RequestFriendData.
        BasePackage new_Package = new BasePackage() { type = PackageType.RequestFriendRequestData
                                                    , guid = playerGuid };
        ReturnFriendData ret_Package = PrepareRequest<ReturnFriendData>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.friendData == null ? ServerReturnType.SRT_DataExamFalse : ServerReturnType.SRT_OK);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.friendData;
    }

    public override List<uint> RequestFriendRequestList(Guid playerGuid)
    {
        // Same id-list reply as RequestFriendList.
        BasePackage new_Package = new BasePackage() { type = PackageType.RequestFriendRequestList
                                                    , guid = playerGuid };
        ReturnFriendID ret_Package = PrepareRequest<ReturnFriendID>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.friendData == null ? ServerReturnType.SRT_DataExamFalse : ServerReturnType.SRT_OK);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.friendData;
    }

    public override List<CharacterPackData> RequestStrangerData(Guid playerGuid, uint amount = 10)
    {
        // The requested count is cast from uint to int for commonInt; with the default of 10 the
        // server is asked for 10 entries.
        BasePackage new_Package = new BasePackage() { type = PackageType.RequestStrangerData
                                                    , guid = playerGuid
                                                    , commonInt = (int)amount };
        ReturnFriendData ret_Package = PrepareRequest<ReturnFriendData>(send: new_Package);
        if ( null != ret_Package )
        {
            SetMessage(type: ret_Package.friendData == null ? ServerReturnType.SRT_DataExamFalse : ServerReturnType.SRT_OK);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.friendData;
    }

    /// <summary> 得到郵件附件。 </summary>
    /// <param name="playerGuid">參數輸入玩家的GUID。</param>
    /// <param name="mailIndex">參數輸入郵件編號。</param>
    /// <returns>請求是否成功。</returns>
    public override bool GetAttachment(Guid playerGuid, int mailIndex)
    {
        // The mail index travels in commonInt.
        BasePackage new_Package = new BasePackage() { type = PackageType.GetAttachment
                                                    , guid = playerGuid
                                                    , commonInt = mailIndex};
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            // The command parameter is recorded only when the attachment was granted.
            if( true == ret_Package.commonBool )
            {
                UniCloudTools.SetCurrentCommandParam("GetAttachment", "GetAttachment");
                SetMessage(type: ServerReturnType.SRT_OK);
            }
            else
                SetMessage(type: ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    /// <summary> 刪除郵件。 </summary>
    /// <param name="playerGuid">參數輸入玩家的GUID。</param>
    /// <param name="mailIndex">參數輸入郵件編號。</param>
    /// <returns>請求是否成功。</returns>
    public override bool DeleteMail(Guid playerGuid, int mailIndex)
    {
        // The mail index travels in commonInt, as in GetAttachment.
        BasePackage new_Package = new BasePackage() { type = PackageType.DeleteMail
                                                    , guid = playerGuid
                                                    , commonInt = mailIndex};
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }


    /// <summary> 得到郵件清單。 </summary>
    /// <param name="playerGuid">參數輸入玩家的GUID。</param>
    /// <returns>郵件清單。</returns>
    public override List <Mail> RequestMail(Guid playerGuid)
    {
        // Only the guid is sent.
        BasePackage new_Package = new BasePackage() { type = PackageType.RequestMail
                                                    , guid = playerGuid };
        ReturnMail ret_Package = PrepareRequest<ReturnMail>(send: new_Package);
        if( null != ret_Package )
        {
            // A missing list gives SRT_DataExamFalse, while an empty list counts as SRT_OK.
            SetMessage(type: ret_Package.mailList == null ? ServerReturnType.SRT_DataExamFalse : ServerReturnType.SRT_OK);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.mailList;
    }

    #region 國定交易相關
    /// <summary> 設置商店交易主動方進行交易的卡片。 </summary>
    /// <remarks> 描述:商店中交易為開放性的交易，玩家主動選擇一張卡片進行販賣，任何人都可以購
    /// 買此卡片。 本介面設置SocialData物件的OfferData的物件，OfferData結構內的初始化將由伺
    /// 服器端填充。OfferData物件中的狀態為空(ST_Deleted)狀態。供玩家建立欲交易的卡片，設置
    /// 後交易雙方才能相互得到SocialData物件。</remarks>
    /// <param name="playerGuid">參數輸入欲取得SocialData物件對象的玩家GUID。</param>
    /// <param name="cardID">參數輸入欲設置於交易的卡片編號，輸入0則清除目前設置於交易物件裡的
    /// 卡片。</param>
    /// <returns>請求是否成功。</returns>
    public override bool SetSellingCard(Guid playerGuid, int cardID)
    {
        // The card id travels in commonInt.
        BasePackage new_Package = new BasePackage() { type = PackageType.SetSellingCard
                                                    , guid = playerGuid
                                                    , commonInt = cardID};
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    /// <summary> 要求取消上架交易。 </summary>
    /// <remarks> 描述:商店中交易為開放性的交易，玩家主動選擇一張卡片進行販賣。 此介面為要求
    /// 取消進行交易，若已經有人簽訂交易再取消交易，則返還卡片的動作為失敗，但請求是可以完成
    /// 。返回請求是否成功，而非操作是否成功，此狀態會在SocialOfferData中有紀錄。 </remarks>
    /// <param name="playerGuid">參數輸入欲取得SocialData物件對象的玩家GUID。</param>
    /// <returns>請求是否成功。</returns>
    public override bool CancelSellingCard(Guid playerGuid)
    {
        // Only the guid is sent.
        BasePackage new_Package = new BasePackage() { type = PackageType.CancelSellingCard
                                                    , guid = playerGuid};
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    /// <summary> 得到幹員庫中開放上架交易招募的名單。 </summary>
    /// <param name="playerGuid">參數輸入欲取得SocialData物件對象的玩家GUID。</param>
    /// <returns>得到開放上架交易招募的名單。</returns>
    public override List<CharacterPackData> RequestCurrentOffer(Guid playerGuid)
    {
        // The listing comes back in the friendData field of ReturnFriendData.
        BasePackage new_Package = new BasePackage() { type = PackageType.RequestCurrentOffer
                                                    , guid = playerGuid};
        ReturnFriendData ret_Package = PrepareRequest<ReturnFriendData>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.friendData == null ? ServerReturnType.SRT_DataExamFalse : ServerReturnType.SRT_OK);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.friendData;
    }

    /// <summary> 得到以贩賣的幹員。 </summary>
    /// <param name="playerGuid">參數輸入欲取得SocialData物件對象的玩家GUID。</param>
    /// <returns>得到已贩賣的幹員名單。</returns>
    public override List<CharacterPackData> RequestSellerList(Guid playerGuid)
    {
        // Uses the same ReturnFriendData reply as RequestCurrentOffer.
        BasePackage new_Package = new BasePackage() { type = PackageType.RequestSellerList
                                                    , guid = playerGuid};
        ReturnFriendData ret_Package = PrepareRequest<ReturnFriendData>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.friendData == null ? ServerReturnType.SRT_DataExamFalse : ServerReturnType.SRT_OK);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.friendData;
    }

    /// <summary> 得到欲購買該干員背景。 </summary>
    /// <param name="playerGuid">參數輸入欲取得SocialData物件對象的玩家GUID。</param>
    /// <returns>得到欲購買該干員背景。</returns>
    public override SocialData RequestBuyingInfo(Guid playerGuid)
    {
        // Replies come as ReturnSocialData. A missing socialData gives SRT_DataExamFalse and a
        // null return.
        BasePackage new_Package = new BasePackage() { type = PackageType.RequestBuyingInfo
                                                    , guid = playerGuid};
        ReturnSocialData ret_Package = PrepareRequest<ReturnSocialData>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.socialData == null ? ServerReturnType.SRT_DataExamFalse : ServerReturnType.SRT_OK);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.socialData;
    }

    /// <summary> 進行簽訂嘗試交易，這是交易中的請求行為，主動方要求簽訂成功與否，雙方都需要確
    /// 認交易完成。  </summary>
    /// <remarks> 描述:商店中交易為開放性的交易，玩家主動選擇一張卡片進行販賣，任何人都可以購
    /// 買此卡片。此方法用於簽訂的請求，若完成則得到交易。 </remarks>
    /// <param name="playerGuid">參數輸入欲取得SocialData物件對象的玩家GUID。</param>
    /// <returns>請求是否成功。</returns>
    public override bool ConfirmExchange(Guid playerGuid, uint buyerID)
    {
        // The buyer id travels in the friendId field of an AddFriend package.
        AddFriend new_Package = new AddFriend() { type = PackageType.ConfirmExchange
                                                , guid = playerGuid
                                                , friendId = buyerID};
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    /// <summary> 進行交換卡片招募。 </summary>
    /// <param name="playerGuid">參數輸入欲取得SocialData物件對象的玩家GUID。</param>
    /// <returns>請求是否成功。</returns>
    public override bool SetBuyingCard(Guid playerGuid, SocialData.OfferPack targetCard, int offerCardID)
    {
        // The target offer goes in offerPack, and the card offered in exchange goes in commonInt.
        SocialOfferPack new_Package = new SocialOfferPack() { type = PackageType.SetBuyingCard
                                                              , guid = playerGuid
                                                              , offerPack = targetCard
                                                              , commonInt = offerCardID};
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    /// <summary> 取消交換卡片招募。 </summary>
    /// <param name="playerGuid">參數輸入欲取得SocialData物件對象的玩家GUID。</param>
    /// <returns>請求是否成功。</returns>
    public override bool CancelBuyingCard(Guid playerGuid)
    {
        // Only the guid is sent.
        BasePackage new_Package = new BasePackage() { type = PackageType.CancelBuyingCard
                                                    , guid = playerGuid};
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }
    #endregion

    /// <summary> 進行支援請求 </summary>
    /// <param name="playerGuid">參數輸入玩家的GUID。</param>
    /// <returns>請求是否成功。</returns>
    public override bool RegisterReinforce(Guid playerGuid, uint charTID)
    {
        // The character id travels in friendId of an AddFriend package.
        AddFriend new_Package = new AddFriend() { type = PackageType.RegisterReinforce
                                                , guid = playerGuid
                                                , friendId = charTID};
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }
    
    public override int RequestReinforceExp(Guid playerGuid)
    {
            // commonInt carries the amount and -1 marks failure, so a lost connection and a
            // refusal both return -1.
            BasePackage new_Package = new BasePackage() { type = PackageType.RequestReinforceExp
                                                        , guid = playerGuid };
            BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonInt != -1 ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? -1: ret_Package.commonInt;
    }

    public override int GainReinforceExp(Guid playerGuid)
    {
            // Same reply convention as RequestReinforceExp, with -1 meaning failure.
            BasePackage new_Package = new BasePackage() { type = PackageType.GainReinforceExp
                                                        , guid = playerGuid };
            BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonInt != -1 ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? -1: ret_Package.commonInt;
    }

    public override bool SendChatMessage(Guid playerGuid, string message)
    {
        // The message text travels in the nickname field of ChangeNickName.
        ChangeNickName new_Package = new ChangeNickName() { type = PackageType.SendChatMessage
                                                          , guid = playerGuid 
                                                          , nickname = message};

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override LinkedList<ChatData> RequestChatData(Guid playerGuid, uint index)
    {
            // The starting index travels in friendId of an AddFriend package, and the reply is
            // read as ReturnChatList.
            AddFriend new_Package = new AddFriend() { type = PackageType.RequestChatData
                                                , guid = playerGuid 
                                                , friendId = index};

            // A missing chatList gives SRT_DataExamFalse and a null return, the same as a lost
            // connection apart from the status.
            ReturnChatList ret_Package = PrepareRequest<ReturnChatList>(send: new_Package);
            if( null != ret_Package )
        {
            SetMessage(type: ret_Package.chatList == null ? ServerReturnType.SRT_DataExamFalse : ServerReturnType.SRT_OK);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.chatList;
    }


    public override bool SendMail(Guid playerGuid, uint friendID, string message, string title)
    {
        // MailFriend carries the recipient id, the body and the title.
        MailFriend new_Package = new MailFriend() { type = PackageType.SendMail
                                                          , guid = playerGuid 
                                                          , friendID = friendID
                                                          , message = message
                                                          , title = title};

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool RequestInvitationReward(Guid playerGuid)
    {
        // Only the guid is sent.
        BasePackage new_Package = new BasePackage() { type = PackageType.RequestInvitationReward
                                                    , guid = playerGuid };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool RequestRewardFromCode(Guid playerGuid, string code)
    {
        // The code travels in the nickname field of ChangeNickName.
        ChangeNickName new_Package = new ChangeNickName() { type = PackageType.RequestRewardFromCode
                                                          , guid = playerGuid 
                                                          , nickname = code};

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }


    public override GameData RegisterBattle(Guid playerGuid, GameData gameData)
    {
        // The current data version is sent, so a failed reply can be checked with
        // CheckVersionType.
        RegisterBattle new_Package = new RegisterBattle(){ version = DB_VersionManager.s_currentDataVersion
                                                         , type = PackageType.RegisterBattle
                                                         , guid = playerGuid, gameData = gameData };
        RegisterBattle ret_Package = PrepareRequest<RegisterBattle>(send: new_Package);
        if( null != ret_Package )
        {
            // Ordered checks: commonInt other than -1 together with gameData gives SRT_OK, then
            // commonInt -2 gives SRT_IsOnRivalSearching, and anything else falls to the version
            // check. For example, commonInt -2 with gameData present is still SRT_OK, and
            // commonInt -1 whose reply version differs gives SRT_VersionInvalid.
            SetMessage(type: ret_Package.commonInt != -1 && ret_Package.gameData != null ? ServerReturnType.SRT_OK : ret_Package.commonInt == -2 ? ServerReturnType.SRT_IsOnRivalSearching : CheckVersionType(ret_Package));
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null: ret_Package.gameData;
    }


    public override bool CommitBattleResult(Guid playerGuid, GameData gameData, bool win)
    {
		// The battle handler may be absent, in which case an empty debug string is sent.
		var battle = BattleRoot.s_battleHandler;

		// Carries the current data version, the game data, the win flag in commonBool and the
		// debug string.
		RegisterBattle new_Package = new RegisterBattle(){ version = DB_VersionManager.s_currentDataVersion
                                                         , type = PackageType.CommitBattleResult
                                                         , guid = playerGuid, gameData = gameData 
                                                         , commonBool = win
                                                         , debugStr = (null == battle ? string.Empty : battle.GetDebugStr() )};
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            // Success is judged by commonBool. Otherwise commonInt -2 gives
            // SRT_IsOnRivalSearching, and anything else goes to the version check.
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ret_Package.commonInt == -2 ? ServerReturnType.SRT_IsOnRivalSearching : CheckVersionType(ret_Package));
            SetMessage(data: ret_Package);
            if( ret_Package.commonBool )
            {
                // The parameter is "Stage" followed by the stage id; for example, stage 7 records
                // "Stage7".
                UniCloudTools.SetCurrentCommandParam("CommitBattle", "Stage" + gameData.m_stageID.ToString());
            }
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override GameData RequestRecoverBattle(Guid playerGuid, int seed, int stageID)
    {
        // The seed travels in commonInt and the stage in stageId, and the reply is read as
        // RegisterBattle.
        RecoverBattle new_Package = new RecoverBattle() { type = PackageType.RequestRecoverBattle
                                                        , guid = playerGuid 
                                                        , commonInt = seed
                                                        , stageId = stageID};
        RegisterBattle ret_Package = PrepareRequest<RegisterBattle>(send: new_Package);
        if ( null != ret_Package )
        {
            // Unlike most methods, a missing gameData gives SRT_Failed rather than
            // SRT_DataExamFalse.
            SetMessage(type: ret_Package.gameData != null ? ServerReturnType.SRT_OK : ServerReturnType.SRT_Failed);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.gameData;
    }


    public override bool RegisterTutorial(Guid playerGuid, int flag)
    {
        // The flag value travels in commonInt.
        BasePackage new_Package = new BasePackage() { type = PackageType.RegisterTutorial
                                                    , guid = playerGuid 
                                                    , commonInt = flag};
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool RegisterDirector(Guid playerGuid, int flag)
    {
        // Same shape as RegisterTutorial, with a different package type.
        BasePackage new_Package = new BasePackage() { type = PackageType.RegisterDirector
                                                    , guid = playerGuid 
                                                    , commonInt = flag};
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    // 竞技场
    /// <summary> 進行防禦隊出陣的聲明 </summary>
    /// <param name="playerGuid">參數輸入玩家的GUID。</param>
    /// <returns>請求是否成功。</returns>
    public override bool RegisterArenaDefender(Guid playerGuid, uint charTID)
    {
        // The character id travels in friendId of an AddFriend package.
        AddFriend new_Package = new AddFriend() { type = PackageType.RegisterArenaDefender
                                                , guid = playerGuid
                                                , friendId = charTID};
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    /// <summary> 得到敵方幹員資料。 </summary>
    /// <param name="playerGuid">參數輸入欲取得敵方幹員資料對象的玩家GUID。</param>
    /// <returns>敵方幹員資料。</returns>

    public override CharacterPackData RequestRivalData(Guid playerGuid)
    {
        // Only the guid is sent, and the reply is read as ReturnCharacterPackData.
        BasePackage new_Package = new BasePackage() { type = PackageType.RequestRivalData
                                                    , guid = playerGuid};

        ReturnCharacterPackData ret_Package = PrepareRequest<ReturnCharacterPackData>(send: new_Package);
        if( null != ret_Package )
        {
            // Present data gives SRT_OK, commonInt -2 gives SRT_IsOnRivalSearching, and everything
            // else gives SRT_Failed.
            SetMessage(type: ret_Package.characterPackData != null ? ServerReturnType.SRT_OK : ret_Package.commonInt == -2 ? ServerReturnType.SRT_IsOnRivalSearching : ServerReturnType.SRT_Failed);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.characterPackData;
    }

     public override bool EquipMedal(Guid playerGuid, int key)
    {
        // The medal key travels in commonInt.
        BasePackage new_Package = new BasePackage() { type = PackageType.EquipMedal
                                                    , guid = playerGuid 
                                                    , commonInt = key};
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override List<CharacterPackData> RequestArenaDefenseData(Guid playerGuid)
    {
        // Reuses ReturnFriendData for the defender list.
        BasePackage new_Package = new BasePackage() { type = PackageType.RequestArenaDefenseData
                                                    , guid = playerGuid };
        ReturnFriendData ret_Package = PrepareRequest<ReturnFriendData>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.friendData == null ? ServerReturnType.SRT_DataExamFalse : ServerReturnType.SRT_OK);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.friendData;
    }

    public override KeyValuePair<int,float> RequestArenaRanking(Guid playerGuid, uint playerID)
    {
        // The player id travels in friendId; the reply type is RequestArenaRanking.
        AddFriend new_Package = new AddFriend() { type = PackageType.RequestArenaRanking
                                                    , guid = playerGuid
                                                    , friendId = playerID};
        RequestArenaRanking ret_Package = PrepareRequest<RequestArenaRanking>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonInt != -1 ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
            // Returns the rank from commonInt with rankingPercent. A reply with commonInt -1 still
            // returns (-1, percent), with SRT_DataExamFalse.
            return new KeyValuePair<int, float>(ret_Package.commonInt, ret_Package.rankingPercent);
        }
        // Without a reply the pair is the default (0, 0), and the status comes from
        // PrepareRequest.
        return new KeyValuePair<int, float>();
    }


    public override List<CharacterPackData> RequestArenaRankingList(Guid playerGuid, int from = 1, int amount = 10)
    {
        // Reuses RecoverBattle: the start position goes in commonInt and the count in stageId. The
        // defaults ask for 10 entries starting at 1.
        RecoverBattle new_Package = new RecoverBattle() { type = PackageType.RequestArenaRankingList, guid = playerGuid, commonInt = from, stageId = amount };
        ReturnFriendData ret_Package = PrepareRequest<ReturnFriendData>(send: new_Package);
        if ( null != ret_Package )
        {
            SetMessage(type: ret_Package.friendData == null ? ServerReturnType.SRT_DataExamFalse : ServerReturnType.SRT_OK);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.friendData;
    }



    public override bool BuyEnergyPotion(Guid playerGuid)
    {
        // Only the guid is sent.
        BasePackage new_Package = new BasePackage() { type = PackageType.BuyEnergyPotion, guid = playerGuid };
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
            // The command parameter is recorded only after a confirmed purchase, after the status
            // and data are set.
            if( ret_Package.commonBool == true )
            {
                UniCloudTools.SetCurrentCommandParam("BuyEnergyPotion", "EnergyPotion");
            }
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }


    public override bool BuySomething(Guid playerGuid, DB_Goods.GoodsType type, int itemID)
    {
        // The current data version is sent, so a refused purchase can be classified by
        // CheckVersionType.
        BuySomething new_Package = new BuySomething() { version = DB_VersionManager.s_currentDataVersion, 
                                                        type = PackageType.BuySomething, guid = playerGuid, 
                                                        commonInt = itemID, goodsType = type};

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            // A refusal becomes SRT_VersionInvalid when the reply's version differs from the
            // client's, and SRT_Failed otherwise.
            SetMessage(type: ret_Package.commonBool ? ServerReturnType.SRT_OK : CheckVersionType(ret_Package));
            SetMessage(data: ret_Package);
            if( ret_Package.commonBool == true )
            {
                // The goods entry is looked up locally with the same type and id, and its item
                // type and param are joined without a separator as the command parameter.
                GoodsData gd = DB_Goods.GetGoodsData(type, itemID);
                string param = gd.m_item.m_type.ToString() + gd.m_item.m_param.ToString();
                UniCloudTools.SetCurrentCommandParam("BuySomething", param);
            }
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool BuyDynamicItem(Guid playerGuid, int itemIndex, int checkParam)
    {
        // Carries the data version, the item index in commonInt and checkParam.
        BuyDynamicItem new_Package = new BuyDynamicItem() { version = DB_VersionManager.s_currentDataVersion, 
                                                        type = PackageType.BuyDynamicItem, guid = playerGuid, 
                                                        commonInt = itemIndex, checkParam = checkParam };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool ? ServerReturnType.SRT_OK : CheckVersionType(ret_Package));
            SetMessage(data: ret_Package);
            if( ret_Package.commonBool == true )
            {
                // The parameter joins the index and checkParam with an underscore; for example,
                // index 3 and check 7 record "3_7".
                UniCloudTools.SetCurrentCommandParam("BuyDynamicItem", itemIndex.ToString() + "_" + checkParam.ToString());
            }
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override List<GoodsField> RetrieveGoodsData(Guid playerGuid, List<int> goodsID)
    {
        // Background request. Calls with the same type return null until the worker finishes, so
        // callers poll this method.
        ReturnRetrieveGoods ret_Package = DoSomethingMT<ReturnRetrieveGoods>(PackageType.RetrieveGoodsData, new RetrieveGoods() 
                                                                                    { type = PackageType.RetrieveGoodsData, guid = playerGuid, goodsID = goodsID }) as ReturnRetrieveGoods;

        // The extra m_usingType check accepts the package only after DoSomethingMT has marked the
        // request as finished.
        if( null != ret_Package && m_usingType == PackageType.NotAvailable )
        {
            if( ret_Package.commonBool )
            {
                // The command parameter is recorded with a null value.
                UniCloudTools.SetCurrentCommandParam("RetrieveGoodsData", null);
                SetMessage(type: ServerReturnType.SRT_OK);
            }
            else
                SetMessage(type: ServerReturnType.SRT_DataExamFalse);
            // No data message is set here, because DoSomethingMT already passed the reply to
            // SetMessage.
            return ret_Package == null ? null : ret_Package.goodsFields;
        }
        return null;
    }

    public override List<int> DrawCard(Guid playerGuid, BagType bagType)
    {      
        // The current data version is sent with the bag type.
        DrawCard new_Package = new DrawCard() { version = DB_VersionManager.s_currentDataVersion, type = PackageType.DrawCard, guid = playerGuid, bagType = bagType };
        ReturnDrawCard ret_Package = PrepareRequest<ReturnDrawCard>(send: new_Package);
        if( null != ret_Package )
        {
            // Success is judged by whether drawCards is present, and a failure is classified by
            // version.
            if( null != ret_Package.drawCards )
            {
                UniCloudTools.SetCurrentCommandParam("DrawCard", bagType.ToString());
                SetMessage(type: ServerReturnType.SRT_OK);
            }
            else
                SetMessage(type: CheckVersionType(ret_Package));
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.drawCards;
    }

    public override List<int> DrawJewelry(Guid playerGuid, BagType bagType)
    {      
        // Reuses the DrawCard package and ReturnDrawCard reply; the drawn jewelry ids come back in
        // drawCards.
        DrawCard new_Package = new DrawCard() { version = DB_VersionManager.s_currentDataVersion, type = PackageType.DrawJewelry, guid = playerGuid, bagType = bagType };
        ReturnDrawCard ret_Package = PrepareRequest<ReturnDrawCard>(send: new_Package);
        if( null != ret_Package )
        {
            if( null != ret_Package.drawCards )
            {
                UniCloudTools.SetCurrentCommandParam("DrawJewelry", bagType.ToString());
                SetMessage(type: ServerReturnType.SRT_OK);
            }
            else
                SetMessage(type: CheckVersionType(ret_Package));
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.drawCards;
    }


    public override MerchantPackage RequestMerchantList(Guid playerGuid)
    {
        // commonInt is filled from a MerchantData.ServerType value, and the reply is read as
        // ReturnMerchantData.
        BasePackage new_Package = new BasePackage() { type = PackageType.RequestMerchantList, guid = playerGuid, commonInt = (int)MerchantData.ServerType.ZensaLia};

        ReturnMerchantData ret_Package = PrepareRequest<ReturnMerchantData>(send: new_Package);
        if ( null != ret_Package )
        {
            // Success is judged by whether the package field is present.
            SetMessage(type: ret_Package.package != null ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? null : ret_Package.package;
    }

    public override bool RequestMerchantResult(Guid playerGuid, string clientOrderID)
    {
        // The client order id travels in nickname, with the same ServerType value in commonInt as
        // RequestMerchantList.
        ChangeNickName new_Package = new ChangeNickName() { type = PackageType.RequestMerchantResult, guid = playerGuid, nickname = clientOrderID, commonInt = (int)MerchantData.ServerType.ZensaLia};

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }


    public override bool RequestIAPMerchantResult(Guid playerGuid, Dictionary<string, string> ticket)
    {
        // The receipt dictionary is serialized into the request unchanged.
        RequestIAPCheck new_Package = new RequestIAPCheck() { type = PackageType.RequestIAPMerchantResult, guid = playerGuid, ticket = ticket };
        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }


    public override bool RequestCollectionReward(Guid playerGuid, int cardID)
    {
        // The card id travels in commonInt.
        BasePackage new_Package = new BasePackage() { type = PackageType.RequestCollectionReward, guid = playerGuid, commonInt = cardID};

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if ( null != ret_Package )
        {
            if( true == ret_Package.commonBool )
            {
                // The parameter is "CollectionReward" followed by the card id; for example, card
                // 42 records "CollectionReward42".
                UniCloudTools.SetCurrentCommandParam("RequestCollectionReward", "CollectionReward" + cardID);
                SetMessage(type: ServerReturnType.SRT_OK);
            }
            else
                SetMessage(type: ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool RequestCollectionRewardBT(Guid playerGuid, int cardID)
    {
        // Background form of RequestCollectionReward. It returns false while the request is
        // pending or refused as well as on refusal by the server, so the status has to be read to
        // tell these apart.
        BasePackage ret_Package = DoSomethingMT<BasePackage>(PackageType.RequestCollectionReward, new BasePackage() 
                                                                           { type = PackageType.RequestCollectionReward, guid = playerGuid, commonInt = cardID});
        // Only a finished request gets here; the tracking then matches the blocking version.
        if( null != ret_Package && m_usingType == PackageType.NotAvailable )
        {
            if( true == ret_Package.commonBool )
            {
                UniCloudTools.SetCurrentCommandParam("RequestCollectionReward", "CollectionReward" + cardID);
                SetMessage(type: ServerReturnType.SRT_OK);
            }
            else
                SetMessage(type: ServerReturnType.SRT_DataExamFalse);
            return ret_Package == null ? false: ret_Package.commonBool;
        }
        return false;
    }

#region
    /// <summary> 綁定玩家帳號。 </summary>
    /// <param name="playerGuid">參數輸入玩家的GUID。</param>
    /// <returns>綁定的結果。</returns>
    public override ReturnBindingResult.BindingResult RequestBindingAccount(Guid playerGuid, BindingType bindingType, string account)
    {
        // Sends the guid together with the binding type and account.
        BindingAccount new_Package = new BindingAccount() { type = PackageType.RequestBindingAccount
                                                    , guid = playerGuid 
                                                    , bindingType = bindingType
                                                    , account = account};
        ReturnBindingResult ret_Package = PrepareRequest<ReturnBindingResult>(send: new_Package);
        if( null != ret_Package )
        {
            // Succeed gives SRT_OK, Fail gives SRT_Failed, and any other result gives
            // SRT_AlreadyBinded.
            SetMessage(type: ret_Package.result == ReturnBindingResult.BindingResult.Succeed ? ServerReturnType.SRT_OK : ret_Package.result == ReturnBindingResult.BindingResult.Fail ? ServerReturnType.SRT_Failed : ServerReturnType.SRT_AlreadyBinded );
            SetMessage(data: ret_Package);
        }
        // Without a reply, Fail is returned, so callers cannot tell a lost connection from a
        // refused binding without the status.
        return ret_Package == null ? ReturnBindingResult.BindingResult.Fail: ret_Package.result;
    }

    /// <summary> 得到伺服器維護的訊息。 </summary>
    /// <param name="language">參數輸入訊息的語言。</param>
    /// <returns>維護訊息文字。</returns>
    public override string RequestServerRestString(Settings.Language language)
    {
        // Only the language is sent, with no guid.
        RequestRestString new_Package = new RequestRestString() { type        = PackageType.RequestServerRestString
                                                                 , language = language  };

        // The reply is read as ChangeNickName, and the text comes in nickname.
        ChangeNickName ret_Package = PrepareRequest<ChangeNickName>(send: new_Package);
        if( null != ret_Package )
        {
            // Only the status is set here; no data message is recorded.
            SetMessage(type: ret_Package.nickname != null ? ServerReturnType.SRT_OK : ServerReturnType.SRT_Failed );
        }
        // A fixed fallback text is returned for a lost connection and also for an empty text. An
        // empty string gets SRT_OK above but still returns the fallback.
        return ret_Package == null || string.IsNullOrEmpty(ret_Package.nickname) ? "伺服器維護中。" : ret_Package.nickname;
    }

    /// <summary> 得到轉運抽奬的獎品 </summary>
    /// <param name="playerGuid">參數輸入玩家的GUID。</param>
    /// <returns>獎品資料。</returns>
    public override WheelData RequestWheelReward(Guid playerGuid)
    {
        // Background request polled through DoSomethingMT; it returns null until the worker has
        // finished.
        ReturnWheelData ret_Package = DoSomethingMT<ReturnWheelData>(PackageType.RequestWheelReward, new BasePackage() 
                                                                           { type = PackageType.RequestWheelReward, guid = playerGuid}) as ReturnWheelData;

        // The package is accepted only once m_usingType shows the request has finished.
        if( null != ret_Package &&  m_usingType == PackageType.NotAvailable )
        {
            if( null != ret_Package.wheelData )
                SetMessage(type: ServerReturnType.SRT_OK);
            else
                SetMessage(type: ServerReturnType.SRT_DataExamFalse);
            return ret_Package == null ? null : ret_Package.wheelData;
        }
        return null;
    }
#endregion

#region cheat
    public override bool GiveCards(Guid playerGuid, DeckData addedCards)
    {
        // Every method in this region sends a CheatingOnYou package of type Cheat, and cheatType
        // picks the action. Here the added cards go in deckData.
        CheatingOnYou new_Package = new CheatingOnYou() { type = PackageType.Cheat, cheatType = PackageType.Cheat_GiveCards, guid = playerGuid, deckData = addedCards };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if ( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool GiveMoney(Guid playerGuid, int count)
    {
        // The amount travels in commonInt.
        CheatingOnYou new_Package = new CheatingOnYou() { type = PackageType.Cheat, cheatType = PackageType.Cheat_GiveMoney, guid = playerGuid, commonInt = count };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if ( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }
    public override bool GiveStone(Guid playerGuid, int count)
    {
        // The amount travels in commonInt.
        CheatingOnYou new_Package = new CheatingOnYou() { type = PackageType.Cheat, cheatType = PackageType.Cheat_GiveStone, guid = playerGuid, commonInt = count };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if ( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }
    public override bool GiveExp(Guid playerGuid, int count)
    {
        // The amount travels in commonInt.
        CheatingOnYou new_Package = new CheatingOnYou() { type = PackageType.Cheat, cheatType = PackageType.Cheat_GiveExp, guid = playerGuid, commonInt = count };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if ( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool GiveJewelry(Guid playerGuid, short id, short level)
    {
        // The jewelry id and level travel in dedicated fields.
        CheatingOnYou new_Package = new CheatingOnYou() { type = PackageType.Cheat, cheatType = PackageType.Cheat_GiveJewelry, guid = playerGuid, id = id, level = level };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if ( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool GiveHonor(Guid playerGuid, int count)
    {
        // The amount travels in commonInt.
        CheatingOnYou new_Package = new CheatingOnYou() { type = PackageType.Cheat, cheatType = PackageType.Cheat_GiveHonor, guid = playerGuid, commonInt = count };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if ( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool ResetDaily(Guid playerGuid)
    {
        // No payload besides the guid.
        CheatingOnYou new_Package = new CheatingOnYou() { type = PackageType.Cheat, cheatType = PackageType.Cheat_ResetDaily, guid = playerGuid };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if ( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool BeginNewSeason(Guid playerGuid)
    {
        // No payload besides the guid.
        CheatingOnYou new_Package = new CheatingOnYou() { type = PackageType.Cheat, cheatType = PackageType.Cheat_BeginNewSeason, guid = playerGuid };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if ( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool ResetExchangeCooldown(Guid playerGuid)
    {
        // No payload besides the guid.
        CheatingOnYou new_Package = new CheatingOnYou() { type = PackageType.Cheat, cheatType = PackageType.Cheat_ResetExchangeCooldown, guid = playerGuid };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if ( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool UnlockLevel(Guid playerGuid)
    {
        // No payload besides the guid.
        CheatingOnYou new_Package = new CheatingOnYou() { type = PackageType.Cheat, cheatType = PackageType.Cheat_UnlockLevel, guid = playerGuid };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if ( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool UnlockAllCharacter(Guid playerGuid)
    {
        // No payload besides the guid.
        CheatingOnYou new_Package = new CheatingOnYou() { type = PackageType.Cheat, cheatType = PackageType.Cheat_UnlockAllCharacter, guid = playerGuid };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if ( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }

    public override bool ResetBonus(Guid playerGuid)
    {
        // No payload besides the guid; the result is the usual commonBool.
        CheatingOnYou new_Package = new CheatingOnYou() { type = PackageType.Cheat, cheatType = PackageType.Cheat_ResetBonus, guid = playerGuid };

        BasePackage ret_Package = PrepareRequest<BasePackage>(send: new_Package);
        if ( null != ret_Package )
        {
            SetMessage(type: ret_Package.commonBool == true ? ServerReturnType.SRT_OK : ServerReturnType.SRT_DataExamFalse);
            SetMessage(data: ret_Package);
        }
        return ret_Package == null ? false: ret_Package.commonBool;
    }
#endregion
}
