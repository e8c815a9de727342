/*
 * Sends game analytics events to the UniCloud HTTP service through a lazily created singleton.
 * Creating the singleton starts an authorize-key request. Callers build event dictionaries with
 * GetDispatchPairData or PlayerTrackDispatch, which holds events in a pending list until the key
 * arrives. Each request is a form POST made on its own background thread, and the result comes
 * back through a ResponseNotify callback on that thread. OnKeyResponse stores the key, builds the
 * dispatch URL and sends the pending events. OnOthersResponse asks for a new key after a 403 reply
 * and then either queues the rejected event or resends it, with m_updateKeyLock guarding that
 * work.
 */
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;

public class UniCloudUtils
{
	private const string GAME_KEY = "YOUR_GAME_KEY";
	private const int CONNECT_LIMIT = 200;
	private const string DISPATCH_URL_FORMAT = "http://api.unicloud.com.tw/dispatch/{0}/{1}";
	private string m_authorizeKey;
	private string m_dispatchURL = DISPATCH_URL_FORMAT;
	private string m_gameVersion;
	private bool m_gettingKey;
	private string m_guid;
	private string m_playerID;
	private string m_platform;
	private string m_device_type;
	private string m_osVersion;
	private bool m_hasSet;
	/// <summary>
	/// Created on the first GetInstance call. The null check has no lock around it.
	/// </summary>
	private static UniCloudUtils s_ucu;
	
	
	public class UCResponse
	{
		public bool statusCode;
		public int code;
		public System.Collections.Generic.List<UCMessage> message;
		public string content;
		public UCResponse ()
		{
		}
		
		/// <summary>
		/// Joins each message's "eventId-code-message;" text with no separator, and returns an
		/// empty string when message is null.
		/// </summary>
		public string ToLogString ()
		{
			string ret = string.Empty;
			if (message != null) {
				foreach (UCMessage m in message) {
					ret += m.ToLogString ();
				}
			}
			return ret;
		}
	}
	
	public class UCMessage
	{
		public string eventId;
		public int code;
		public string message;
		
		public UCMessage ()
		{
		}
		
		public string ToLogString ()
		{
			return eventId + "-" + code.ToString () + "-" + message + ";";
		}
	}
	
	public class UCEquipment
	{
		public string identifier;
		public string type;
		public string level;

		public UCEquipment ()
		{
		}
	}

	public class UCPartner
	{
		public string identifier;
		public string type;

		public UCPartner ()
		{
		}
	}

	/// <summary>
	/// Holds everything ResponseThread needs for one request, because a ParameterizedThreadStart
	/// passes only a single object.
	/// </summary>
	public class RequestUnicloudPack
	{
		public string url;
		public System.Collections.Generic.Dictionary<string, string> param;
		public bool needResponse;
		public ResponseNotify notify;

		public RequestUnicloudPack (string url, System.Collections.Generic.Dictionary<string, string> param, bool needResponse, ResponseNotify deleg)
		{
			this.url = url;
			this.param = param;
			this.needResponse = needResponse;
			notify = deleg;
		}
	}

	public bool HasSet {
		get {
			return m_hasSet;
		}
	}

	public static UniCloudUtils GetInstance ()
	{
		if (s_ucu == null) {
			s_ucu = new UniCloudUtils ();
		}
		return s_ucu;
	}

    private object m_updateKeyLock = new object();
    private bool m_keyResponseFail = false;
    private System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> m_tempWhenNoKeys = null;

    private UniCloudUtils()
	{
		// Raises the per-host connection limit, since every event gets its own thread and HTTP
		// connection.
		System.Net.ServicePointManager.DefaultConnectionLimit = CONNECT_LIMIT;
        m_gameVersion = GetGameVersion();
        // The key request is asynchronous, so the fields below are filled in before its callback
        // runs.
        GetAuthorizeKey();
        m_platform = Macro.GetPlatformType().ToString();
        m_device_type = UnityEngine.SystemInfo.deviceModel;
        m_osVersion = UnityEngine.SystemInfo.operatingSystem;
        // The device model is cut to 32 characters and the OS string to 12.
        if (m_device_type.Length > 32)
        {
            m_device_type = m_device_type.Substring(0, 32);
        }
        if (m_osVersion.Length > 12)
        {
            m_osVersion = m_osVersion.Substring(0, 12);
        }
	}

	public void SetDefaultData (string guid, string playerID)
	{
		// Dashes are removed so the user_id value matches the GetFormatGuid form.
		m_guid = guid.Replace ("-", string.Empty);
		m_playerID = playerID;
		m_hasSet = true;
	}

	public bool HasAuthorize ()
	{
		return m_authorizeKey != null;
	}

	private void ResponseThread (object obj)
	{
		RequestUnicloudPack pack = obj as RequestUnicloudPack;
		// Runs on a background thread, so pack.notify is also called off the Unity main thread.
		System.Net.HttpWebRequest request = System.Net.WebRequest.Create (pack.url) as System.Net.HttpWebRequest;
		string result = null;
		request.Method = "POST";
		request.KeepAlive = false;
		request.ContentType = "application/x-www-form-urlencoded";

		// The body is "common=" followed by the parameters as JSON. A key request passes null
		// param, which Json.NET serializes as "null".
		string requestText = JsonConvert.SerializeObject (pack.param);
		requestText = "common=" + requestText;
		byte[] jsonByte = System.Text.Encoding.UTF8.GetBytes (requestText);
		try {
			using (System.IO.Stream stream = request.GetRequestStream()) {
                stream.Write (jsonByte, 0, jsonByte.Length);
			}
			using (System.Net.WebResponse response = request.GetResponse()) {
				// Without needResponse the reply is never read and notify is never called.
				if (pack.needResponse) {
					System.IO.StreamReader reader = new System.IO.StreamReader (response.GetResponseStream ());
					result = reader.ReadToEnd ();
					reader.Close ();
					pack.notify(result, pack.param);
				}
			}
		} catch (System.Exception) {
			// The result check stops a second notify when the exception comes from the notify
			// callback itself after the result was read.
			if (pack.needResponse && result == null) {
				pack.notify(null, pack.param);
			}
		}
	}

	private void GetRequestResponse (string url, System.Collections.Generic.Dictionary<string, string> param, ResponseNotify notify, bool needResponse = false)
	{
		RequestUnicloudPack pack = new RequestUnicloudPack (url, param, needResponse, notify);
		Debug.Log ("ToSendUnicloud " + JsonConvert.SerializeObject (param));
		Thread th = new Thread (new ParameterizedThreadStart (ResponseThread)){IsBackground = true};
		th.Start (pack);
	}
	
	private void OnKeyResponse (string result, System.Collections.Generic.Dictionary<string, string> pair)
	{
        Debug.Log("Unicloud OnKeyResponse - " + (result != null ? "received" : "empty"));
		System.Collections.Generic.Dictionary<string, string>  re = null;
        if(result != null){
            try
            {
                re = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(result);
            }catch(System.Exception)
            {
            }
        }
        if(re != null && re.ContainsKey("content")){
			// Only the text before the first ':' of "content" is kept as the key.
			string[] a = re ["content"].Split (':');
			m_authorizeKey = a [0];
            Debug.Log("Unicloud authorize key received");
			// Events sent after this point go to a URL that contains the game key and the new
			// authorize key.
			m_dispatchURL = string.Format (DISPATCH_URL_FORMAT, GAME_KEY, m_authorizeKey);
            lock (m_updateKeyLock)
            {
                if (m_tempWhenNoKeys != null)
                {
                    // A copy is sent so the list can be cleared at once. The array overload also
                    // writes the new key into device_id, because events queued earlier were built
                    // while the key was null.
                    PlayerTrackListDispatch(new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,string>>(m_tempWhenNoKeys).ToArray());
 	                m_tempWhenNoKeys.Clear(); 
                }                
            }
            m_keyResponseFail = false;
		}else{
            // A failed key fetch makes PlayerTrackDispatch stop queuing. Its events then reach the
            // array overload, which drops them while there is no key.
            m_keyResponseFail = true;
        }
		m_gettingKey = false;
	}

	private void OnOthersResponse (string result, System.Collections.Generic.Dictionary<string, string> source)
	{
        Debug.Log("Unicloud OnOthersResponse - " + result);
        if(result != null){
			UCResponse ucr = null;
            try
            {
                ucr = JsonConvert.DeserializeObject<UCResponse>(result);
            }catch(System.Exception)
            {
            }
            if(ucr != null){
				// A reply counts as accepted only when statusCode is true and code equals
				// CONNECT_LIMIT, which is 200.
				if (ucr.statusCode && ucr.code == CONNECT_LIMIT) {
					//OK
				}else{
					if(ucr.code == 403){
						lock(m_updateKeyLock){
							// Inside the lock only one caller clears the key and starts a new
							// request while m_gettingKey is set.
							if(!m_gettingKey){
								m_authorizeKey = null;
								GetAuthorizeKey();
							}
							// The new key request has only just started, so there is usually no
							// key here yet and the rejected event joins the pending list, but only
							// if that list was already created.
							if(!HasAuthorize()){
                                if (m_tempWhenNoKeys != null)
                                {
                                    m_tempWhenNoKeys.Add(source);
                                }
							}else{
                                if (!m_keyResponseFail)
                                {
                                    // This resolves to the single-dictionary overload, so the
                                    // event is resent with its old device_id.
                                    PlayerTrackListDispatch(source);
                                }
							}
						}

					}
				}
			}
		}
	}
	
	public void GetAuthorizeKey ()
	{
		// The flag stays set until OnKeyResponse runs, which stops a burst of 403 replies from
		// each starting its own key request.
		m_gettingKey = true;
		Debug.Log ("Get AuthorizeKEY from XX Unicloud");
		string url = "http://api.unicloud.com.tw/getAuthorizeKey?gameKey={0}";
        
		url = string.Format (url, GAME_KEY);
		GetRequestResponse (url, null, OnKeyResponse, true);
	}

	public System.Collections.Generic.Dictionary<string, string>  GetDispatchPairData (UniCloudType key, params string[] args)
	{
        System.Collections.Generic.Dictionary<string, string> pair = GetBasicSendInfo(key);
        
        if (args != null)
        {
            // args are read as key/value pairs, so ("a","1","b","2") adds a=1 and b=2. An odd
            // count makes args[i + 1] go out of range, and a key that is already in the dictionary
            // throws from Add.
            for (int i = 0, len = args.Length; i < len; i += 2)
            {
                pair.Add(args[i], args[i + 1]);
            }
        }
        return pair;
	}
	
    public void PlayerTrackDispatch(UniCloudType key, params string[] args)
    {
        System.Collections.Generic.Dictionary<string, string> pair = GetDispatchPairData(key, args);
        // Before any key result has arrived, events are held back. After a failed fetch they go
        // straight to the dispatch path.
        if (!HasAuthorize() && !m_keyResponseFail)
        {
            if (m_tempWhenNoKeys == null)
            {
                m_tempWhenNoKeys = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>();
            }
            m_tempWhenNoKeys.Add(pair);
            return;
        }
        PlayerTrackListDispatch(pair);
        
    }

    public void PlayerTrackListDispatch(params System.Collections.Generic.Dictionary<string, string>[] args)
    {
        if(!HasAuthorize())
            return;
        if(args == null || args.Length == 0){
            return;
        }
        foreach (System.Collections.Generic.Dictionary<string, string> pair in args)
        {
            // The current key replaces whatever device_id the event had when it was queued.
            pair["device_id"] = m_authorizeKey;
            // pair has the dictionary type, so this calls the single-dictionary overload below and
            // does not recurse.
            PlayerTrackListDispatch(pair);
        }
    }

    public void PlayerTrackListDispatch(System.Collections.Generic.Dictionary<string, string> pair)
    {
        // Every event gets its own POST and thread, and its reply goes to OnOthersResponse.
        GetRequestResponse(m_dispatchURL, pair, OnOthersResponse, true);
    }

    public string GetFormatGuid (System.Guid guid)
	{
		return guid.ToString ().Replace ("-", string.Empty);
	}

	public string GetChannel ()
	{
		return Settings.GameDests.Taiwan.ToString ();
	}

	public string GetTimestamp ()
	{
		// Subtracts the tick count of the Unix epoch and divides by 10,000,000 ticks per second to
		// get Unix seconds. For example, 15,000,000,000 ticks past the epoch gives "1500".
		long t = (System.DateTime.Now.ToUniversalTime ().Ticks - 621355968000000000L) / 10000000;
		return t.ToString ();
	}

	public string GetEquipmentPack (string id, string type)
	{
		UCEquipment pack = new UCEquipment ()
		{ 
			identifier = id, 
			type = type
		};
		return JsonConvert.SerializeObject (pack);
	}

	public string GetPartnerPack (string id, string type)
	{
		UCPartner pack = new UCPartner ()
        { 
			identifier = id, 
			type = type
		};
		return JsonConvert.SerializeObject (pack);
	}

	private string GetGameVersion ()
	{
		return "1.0.1.10001";
	}

	private System.Collections.Generic.Dictionary<string, string> GetBasicSendInfo (UniCloudType key)
	{
		System.Collections.Generic.Dictionary<string, string> p = new System.Collections.Generic.Dictionary<string, string> ();
		p.Add ("event", key.ToString ());
		p.Add ("event_id", ((int)key).ToString ());
		// device_id is null when no key has arrived yet. PlayerTrackListDispatch fills it in later
		// for queued events.
		p.Add ("device_id", m_authorizeKey);
		p.Add ("utc", "%2B0800");
		p.Add ("version", "sp4");
		p.Add ("game_version", m_gameVersion);
		p.Add ("ip", UnityEngine.Network.player.ipAddress);
        p.Add("device_type", m_device_type);
        p.Add("os_version", m_osVersion);
        p.Add("platform", m_platform);
		// user_id and uuid are added only after SetDefaultData has been called.
		if (HasSet) {
			p.Add ("user_id", m_guid);
			p.Add ("uuid", m_playerID);
		}
		return p;
	}
	
	public delegate void ResponseNotify (string result, System.Collections.Generic.Dictionary<string, string> source);
}
