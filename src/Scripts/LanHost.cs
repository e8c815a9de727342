/*
 * Legacy Unity networking menu: while disconnected, buttons join a fixed address and port as
 * client or start a server on that port; once connected, it shows the role and a disconnect
 * button.
 */
using UnityEngine;

public class TestNetwork : MonoBehaviour 
{
	private string IP = "192.168.1.2";
	private int port = 33127;


	private void Awake()
	{
		Application.runInBackground = true;
	}

	private void OnGUI()
	{
		if(Network.peerType == NetworkPeerType.Disconnected)
		{
			if(GUI.Button(new Rect(300,100,100,50),"Client"))
			{
				Network.Connect(IP, port);

			}

			if(GUI.Button(new Rect(300,150,100,50),"Server"))
			{
				// NAT punchthrough is requested only when the machine has no public address.
				bool useNat = !Network.HavePublicAddress();

				if(!useNat)
				{
					Debug.Log("Public!");
				}
				else
				{
					Debug.Log("Private!");
				}

				Network.InitializeServer(10, port, useNat);//这里是开了端口
			}
		}
		else if(Network.peerType == NetworkPeerType.Client)    
		{
			GUI.Label(new Rect(300,100,100,50),"Client");//提示说自己是客户端啊

			if(GUI.Button(new Rect(300,50,100,50),"Logout"))
			{
				Network.Disconnect(250);
			}
		}
		else if(Network.peerType == NetworkPeerType.Server)
		{
			GUI.Label(new Rect(300,150,100,50),"Server");

			if(GUI.Button(new Rect(300,100,100,50),"Logout"))
			{
				Network.Disconnect(250);
			}
		}
	}
}
