/*
 * Runs a delegate on a new thread and keeps its result in m_result.
 */
using System.Threading;
using UnityEngine;

public class ServerRelay : MonoBehaviour
{
	protected object m_result = null;
	
	protected void BeginThread( VoidDelegate del )
	{
		Thread thread = new Thread( del.Invoke );

		thread.Start();
	}
	
	protected void SendResult<T>( T obj )
	{
		m_result = obj;
	}
}
