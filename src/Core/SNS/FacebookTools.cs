/*
 * Drives one Facebook sign-in through the Facebook Unity SDK and reports the signed-in user ID to
 * one callback. InitTools starts the run and sets the busy flag. It initializes the SDK if needed,
 * and then OnInitComplete, or InitTools itself, either opens the login dialog or reports at once.
 * LoginCompleteReturn sorts the login result into a report or a cancel. The busy flag and the
 * stored callback are shared by every step, and the callback is cleared after it fires, so each
 * run reports at most once.
 */
using System.Collections.Generic;
using UnityEngine;

public class FacebookTools
{
	private static FacebookTools s_tools;
	private bool m_process;
	private SocialBindingTools.LoginComplete m_notify;

	private FacebookTools() {}

	public static string FBID
	{
		// Returns null when there is no access token, and the login paths use that as their test
		// for having a user to report.
		get { return Facebook.Unity.AccessToken.CurrentAccessToken != null ? Facebook.Unity.AccessToken.CurrentAccessToken.UserId : null; }
	}

	public static FacebookTools GetInstance()
	{
		if (s_tools == null)
		{
			s_tools = new FacebookTools();
		}
		return s_tools;
	}

	public bool IsProcess()
	{
		return m_process;
	}

    public bool IsInit()
    {
        return Facebook.Unity.FB.IsInitialized;
    }

	public bool IsLoggedIn()
	{
		return Facebook.Unity.FB.IsLoggedIn;
	}


	public void FBCancelledLoginNotify()
	{
		m_process = false;
	}

	public void InitTools(SocialBindingTools.LoginComplete completeNotify = null)
	{
		Debug.Log("Call init tools " + Facebook.Unity.FB.IsInitialized);
		// While a run is in progress, further calls are ignored, and so are their callbacks.
		if(!m_process)
		{
			m_process = true;
			m_notify = completeNotify;
			
			if(!Facebook.Unity.FB.IsInitialized)
			{
				Debug.Log("Call FB.init");
                Facebook.Unity.FB.Init(OnInitComplete, OnHideUnity);
			}
			else
			{
				if(!Facebook.Unity.FB.IsLoggedIn)
					Login();
				else if(FBID != null)
					NotifyLoginResult();
			}
		}
	}

	/// <summary>
	/// 初始化成功，開始Login
	/// </summary>
    void OnInitComplete()
    {
        Debug.Log("InitComplete - " + Facebook.Unity.FB.IsLoggedIn);
        if (!Facebook.Unity.FB.IsLoggedIn)
        {
            Debug.Log("NotLOGin ");
            Login();
        }
        else
        {
           NotifyLoginResult();
           Debug.Log("has loggin ");
        }
    }

    void OnHideUnity(bool isGameShow)
    {
        Debug.Log("----------------fbOnHideUnity " + Facebook.Unity.FB.IsInitialized + " "+isGameShow);
    }



	/// <summary>
	/// 開啟登入介面
	/// </summary>
	void Login()
	{
        Debug.Log("Login -- " + Facebook.Unity.FB.IsLoggedIn + " > " + FBID);
        List<string> perms = new List<string>() { "public_profile" };
        Facebook.Unity.FB.LogInWithReadPermissions(perms, LoginCompleteReturn);
	}

	/// <summary>
	/// 當Login完成時被執行
	/// </summary>
    void LoginCompleteReturn(Facebook.Unity.IResult result)
    {

        Debug.Log("Login Response-- " + Facebook.Unity.FB.IsLoggedIn + " > " + FBID+" ");
        if (result == null)
        {
            Debug.Log("result null");
            FBCancelledLoginNotify();
            return;
        }

        // Some platforms return the empty string instead of null.
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("result error >> " + result.RawResult);
            FBCancelledLoginNotify();

        }
        else if (result.Cancelled)
        {
            Debug.Log("result cancelled >> " + result.RawResult);
            // A cancelled dialog still reports success if a token from an earlier login is
            // present.
            if (FBID != null)
                NotifyLoginResult();
            else
                FBCancelledLoginNotify();
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            if (FBID != null)
            {
                Debug.Log("result succeed , got ID >> " + result.RawResult);
                NotifyLoginResult();
            }
            else
                Debug.Log("succeed response but null id >> " + result.RawResult);
        }
        else
        {
            FBCancelledLoginNotify();
        }
    }

	/// <summary>
	/// 執行Notify
	/// </summary>
	void NotifyLoginResult()
	{
		lock (this)
		{
			// Because the callback is cleared after the call, a second report from a later init or
			// login path does nothing.
			if (m_notify != null)
			{
				m_notify(BindingType.Facebook, FBID);
				m_notify = null;
				Debug.Log("notifyDONE");
			}
		}
	}
}
