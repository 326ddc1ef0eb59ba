/*
 * Plays the Animation component and invokes an optional callback once it stops, exposing the
 * latest started instance through the static Instance until it is destroyed. If boot has already
 * completed when Start runs, it replays itself without a callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace PriraRen.Skeleton
{
	public class IntroAnimation : MonoBehaviour
	{
		private static IntroAnimation m_instance;
		public static IntroAnimation Instance { get { return m_instance; } }
		
		[SerializeField] private Animation m_animationComponent;
		private Action m_animationFinishedCallback;

		private void Start()
		{
			m_instance = this;
			if (m_animationComponent == null)
			{
				m_animationComponent = GetComponent<Animation>();
			}
			
			// During first launch the boot flow calls PlayAnimation itself; this branch covers
			// later loads of the scene.
			if (BootManager.state == BootManager.BootState.COMPLETE)
			{
				// assume the animation has played on application launch. animation events normally fire after the scene transition is finished
				PlayAnimation();
			}
		}

		public void PlayAnimation(Action animationFinishedCallback = null)
		{
			if (m_animationComponent == null)
			{
				Debug.LogError("No m_animationComponent set!");
				// The callback still fires, so the caller's flow continues even with no animation.
				if (animationFinishedCallback != null)
				{
					animationFinishedCallback();
				}

				return;
			}
			
			m_animationFinishedCallback = animationFinishedCallback;
			m_animationComponent.Play();
			StartCoroutine(WaitForAnimationToEnd());
		}
		
		private IEnumerator WaitForAnimationToEnd()
		{
			// Checks isPlaying once per frame; yielding false just waits one frame.
			while (m_animationComponent.isPlaying)
			{
				yield return false;
			}

			if (m_animationFinishedCallback != null)
			{
				m_animationFinishedCallback();
			}
			else
			{
				Debug.LogError("Intro Animation Finished, but no m_animationFinishedCallback provided!");
			}
		}

		private void OnDestroy()
		{
			m_instance = null;
			Debug.Log("Killed Reference to Intro Anim");
		}
	}
}
