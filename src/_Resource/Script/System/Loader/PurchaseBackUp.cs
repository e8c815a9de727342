/*
 * Keeps purchase entries in a JSON file until they are sent. TicketBackUp adds an entry and saves
 * the list. CheckAndSendBackUp resends each entry to the server and drops the ones whose request
 * did not time out. It then deletes the file if nothing remains, or saves what is left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public static class PurchaseBackUp
{

	private static string s_backUpPath = MainGameRoot.GetPurchaseBackupPath();
	private static BackUp s_backUp = null;

	private static bool s_init = false;


	private static void InitBackupData()
	{
		if( s_init == false )
		{
			s_init = true;
			// s_init is set before loading, so the file is read only once per run. If the load
			// gives null, TicketBackUp creates a new BackUp.
			s_backUp = IOExtensions.LoadJsonData<BackUp>( s_backUpPath);
		}
	}
	
	public static void TicketBackUp(Dictionary< string, string > ticket )
	{
		InitBackupData();
		
		if( s_backUp == null )
			s_backUp = new BackUp();
		
		s_backUp.tickets.Add( ticket );
		
		IOExtensions.SaveJsonData<BackUp>( s_backUpPath, s_backUp );
	}

	public static void CheckAndSendBackUp( Guid playerGuid)
	{
		InitBackupData();

		if( s_backUp == null || s_backUp.tickets == null || s_backUp.tickets.Count == 0 )
			return;

		// Loops over a copy, because sent entries are removed from the live list inside the loop.
		List<Dictionary< string, string >> tempList = new List<Dictionary<string, string>>( s_backUp.tickets );
		foreach( Dictionary< string, string > ticket in tempList )
		{
			ServerFactory.GetServer().RequestIAPMerchantResult( playerGuid, ticket );
			
			//	發送成功 > 刪除此資料
			if( ServerFactory.GetServer().m_lastReqestMessage != ServerReturnType.SRT_TimeOut )
			{
				s_backUp.tickets.Remove( ticket );
			}
		}

		if( s_backUp.tickets.Count == 0 )
		{
			//	刪除檔案
			IOExtensions.DeleteFile( s_backUpPath );
		}
		else
		{
			IOExtensions.SaveJsonData<BackUp>( s_backUpPath, s_backUp );
		}
	}

	//	class Backup
	public class BackUp
	{
		public List< Dictionary< string, string > > tickets = new List< Dictionary< string, string > >();
	}
}
