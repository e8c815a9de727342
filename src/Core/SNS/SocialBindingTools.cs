/*
 * Signs the player in to a social provider through Soomla Profile and, when asked, binds that
 * account to the player on the game server. Login records the request. For a provider that is
 * already logged in, it finishes at once; otherwise it starts a Soomla login, whose outcome
 * arrives through the profile events subscribed in the constructor. Each finishing path calls
 * CleanUp, which clears the callback and both flags so that the next Login can run.
 */
using Soomla.Profile;

public class SocialBindingTools
{
	private SocialBindingTools ()
	{
		// The handlers are attached when the single instance is first created, and they serve
		// every later Login.
		ProfileEvents.OnLoginCancelled += OnCancelLogin;
		ProfileEvents.OnLoginFailed += OnFailLogin;
		ProfileEvents.OnLoginFinished += OnCompleteLogin;
	}

    private static SocialBindingTools s_tools = null;

    public static SocialBindingTools GetInstance()
    {
        if (s_tools == null)
        {
            s_tools = new SocialBindingTools();
        }
        return s_tools;
    }

	private bool m_runServerBinding = false;
	public delegate void LoginComplete(BindingType type, string accountID);

	private bool m_processing = false;
	private LoginComplete m_notify;

	public bool IsProcess()
	{
		return m_processing;
	}

	public void Login(Provider provider, bool runServerBinding, LoginComplete notify = null)
	{
		if(!m_processing)
		{
			m_runServerBinding = runServerBinding;
			m_processing = true;
			m_notify = notify;

			// On this path the server request, the callback and CleanUp all run before Login
			// returns.
			if(SoomlaProfile.IsLoggedIn(provider))
			{
				
				string profileId = SoomlaProfile.GetStoredUserProfile(provider).ProfileId;
				BindingType type = GetBindingType(provider);
				RequestToServer(type, profileId);
				if(m_notify != null)
				{
					m_notify(type, profileId);
				}
				CleanUp();
			}
			else
			{
				SoomlaProfile.Login(provider, string.Empty, null);
			}
		}
	}
	
	void OnCancelLogin(Provider pv, bool check, string content)
	{
		CleanUp();
	}
	
	void OnFailLogin(Provider pv, string content1, bool check, string content2)
	{
		CleanUp();
	}
	
	void OnCompleteLogin(UserProfile profile, bool check, string content)
	{
		string profileId = profile.ProfileId;
		BindingType type = GetBindingType(profile.Provider);
		RequestToServer(type, profileId);

		if(m_notify != null)
		{
			m_notify(type, profileId);
		}
		
		CleanUp();
	}

	void RequestToServer(BindingType type, string id)
	{
		if(m_runServerBinding)
		{
			// The binding result picks the dialog to show. Fail is split on whether the server's
			// last message was SRT_Resting, in which case the server's rest text in zhTW is shown.
			// Any other result shows nothing.
			switch (ServerFactory.GetServer().RequestBindingAccount(MainGameRoot.s_playerGuid, type, id))
			{
                case ReturnBindingResult.BindingResult.Succeed:
				{
					MessageDialog.Show("帳號綁定成功");
				}
				break;
                case ReturnBindingResult.BindingResult.Fail:
				{
					if (ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Resting)
					{
						string str = ServerFactory.GetServer().RequestServerRestString(Settings.Language.zhTW);
						MessageDialog.Show(str);
					}
					else
					{
						MessageDialog.Show("伺服器綁定失敗");
					}
				}
				break;
                case ReturnBindingResult.BindingResult.HasBinding:
				{
					MessageDialog.Show("此帳號已經有綁定處理");
				}
				break;
			}

		}
	}

	public void CleanUp()
	{
		m_notify = null;
		m_processing = false;
		m_runServerBinding = false;
	}

	BindingType GetBindingType(Provider provider)
	{
		// Matching uses the provider's string form, and any other name falls back to Facebook.
		switch(provider.ToString())
		{
			case "facebook":
			return BindingType.Facebook;
			case "twitter":
			return BindingType.Twitter;
			case "google":
			return BindingType.Google;
			default:
			return BindingType.Facebook;
		}
	}
}
