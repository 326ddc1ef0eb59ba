using UnityEngine;

namespace PriraRen.Skeleton
{
	/// <summary>
	/// Manager for tracking session count between application start and exit.
	/// </summary>
	public class SessionManager : AbstractBootInstance
	{
		public static SessionManager	m_instance;

		public override void Init()
		{
			m_instance = this;

			// The count persists in PlayerPrefs. First launch reads 0 and stores 1, so
			// SessionCount starts at 1.
			m_sessionCount = PlayerPrefs.GetInt( "SessionCount", 0 );
			m_sessionCount++;	//add one to the session
			PlayerPrefs.SetInt( "SessionCount", m_sessionCount );
			// Saved at once so the session counts even if the app is killed before quitting.
			PlayerPrefs.Save();

			m_finished = true;
		}
		private bool	m_finished;
		public override bool IsBootFinished
		{
			get
			{
				return m_finished;
			}
		}		
		
		private int				m_sessionCount;
		
		/// <summary>
		/// Zero until Init has run.
		/// </summary>
		public int				SessionCount { get { return m_sessionCount; } }
		
		public static SessionManager	Instance
		{
			get
			{
				if ( m_instance == null )
				{
					//To create it, we add the wrapper must be added to an active object somehow
					GameObject manager = new GameObject( "SessionManager" );
					m_instance =  manager.AddComponent< SessionManager >();
				}

				return m_instance;
			}
		}
	}
}
