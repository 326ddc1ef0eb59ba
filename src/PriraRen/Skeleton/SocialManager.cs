/*
 * Signs the local user in to Google Play Games through Unity's Social API and offers static
 * helpers that report achievements and leaderboard scores once signed in. Init starts the
 * authentication coroutine. Boot is marked finished at once, or when the first authentication
 * result arrives if m_waitForAuthenticateStatus is set. Callbacks queued before sign-in run once
 * on success.
 */
using System;
using System.Collections;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace PriraRen.Skeleton
{
	public class SocialManager : AbstractBootInstance
	{
		private static SocialManager	m_instance;
		private bool	m_finished;
		public override bool IsBootFinished
		{
			get
			{
				return m_finished;
			}
		}		
		
		public int m_maxNumAuthenticationAttempts = 1;
		public bool m_waitForAuthenticateStatus = true;
		
		private bool m_authenticated = false;
		private System.Action m_onAuthenticateCallback = null;
		
		public override void Init()
		{
			m_instance = this;
			StartCoroutine(AttemptAuthenticate());
			if (!m_waitForAuthenticateStatus)
			{
				m_finished = true;
			}
		}

		private IEnumerator AttemptAuthenticate()
		{
			PlayGamesPlatform.Activate();

			// Overwrites the inspector value, so the loop makes one attempt.
			m_maxNumAuthenticationAttempts = 1;
			m_authIteration = 0;
			int currentIteration = -1;
			while (m_authIteration < m_maxNumAuthenticationAttempts)
			{
				currentIteration = m_authIteration;
				
				Social.localUser.Authenticate( (bool success) =>
				{
					UnityEngine.Debug.Log("Social login attempt #" + m_authIteration + " status: " + success);
					m_authenticated = success;
					m_finished = true;
					m_authIteration++;

					if (m_authenticated)
					{
						OnAuthenticated();
					}
				});

				// Waits a frame at a time until the Authenticate callback increments
				// m_authIteration, signalling that the result arrived.
				while (currentIteration == m_authIteration)
				{
					yield return false;
				}
				
				if (m_authenticated)
				{
					// succeeded, do not attempt again
					break;
				}
			}
		}

		private void OnAuthenticated()
		{
			if (m_onAuthenticateCallback != null)
			{
				m_onAuthenticateCallback();
			}

			m_onAuthenticateCallback = null;
		}

		/// <summary>
		/// Before Init m_instance is null and the callback is dropped. When already authenticated
		/// it runs at once; otherwise it is chained and later run and cleared by OnAuthenticated.
		/// </summary>
		public static void AddOnAuthenticateCallback(System.Action callback)
		{
			if (m_instance == null)
			{
				return;
			}
			
			if (m_instance.m_authenticated)
			{
				callback();
			}
			else
			{
				m_instance.m_onAuthenticateCallback += callback;
			}
		}
		
		private int m_authIteration;
		public static void SendAchievementEvent(string a_achievementID)
		{
			if (!Social.localUser.authenticated)
			{
				return;
			}
			IAchievement achievement = Social.CreateAchievement();
			achievement.id = a_achievementID;
			achievement.percentCompleted = 100.0;
			achievement.ReportProgress(result =>
			{
				if (result)
				{
					UnityEngine.Debug.Log("Successfully reported progress");
				}
				else
				{
					UnityEngine.Debug.Log("Failed to report progress");            
				}
			});	
		}
		
		public static void SendLeaderboardEvent(string a_leaderboardID, float a_scoreToSend)
		{
			if (!Social.localUser.authenticated)
			{
				return;
			}
			// The cast truncates the fractional part: 12.9 is reported as 12.
			Social.ReportScore((long)a_scoreToSend, a_leaderboardID, result =>
			{
				if (result)
				{
					UnityEngine.Debug.Log("Successfully reported leaderboard score");
				}
				else
				{
					UnityEngine.Debug.Log("Failed to report leaderboard score");
				}
			});
		}
	}
}
