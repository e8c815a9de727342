/*
 * Activates the Rewarder panel when general reward data exists, else Ranker when rank reward data
 * exists; without player or game data it clears reward data, restores player data and loads Main.
 */
using UnityEngine;

public class Sprite_BattleReward : MonoBehaviour
{
	private void Start()
	{
		if( MainGameRoot.s_playerData != null && MainGameRoot.s_gameData != null )
		{
			if( MainGameRoot.s_generalRewardData != null )
			{
				transform.Find( "Rewarder" ).gameObject.SetActive( true );
			}
			else if( MainGameRoot.s_rankRewardData != null )
			{
				transform.Find( "Ranker" ).gameObject.SetActive( true );
			}
		}
		else
		{
			MainGameRoot.ClearRewardData();

			PlayerData oldPlayerData = ServerFactory.GetServer().RequestOldPlayerData( MainGameRoot.s_playerGuid, false );

			if( oldPlayerData != null )
				MainGameRoot.SetPlayerData( oldPlayerData );
			else
				MainGameRoot.ShowServerError( null );

			MainGameRoot.LoadScene( "Main" );
		}
	}
}
