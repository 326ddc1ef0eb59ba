/*
 * Sets the loading bar's fill amount to a progress value clamped between 0 and 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PriraRen.Skeleton
{
	public class LoadingScreen : MonoBehaviour
	{
		public Image m_loadingBarFillImage;

		public void SetLoadingBarProgress(float progress)
		{
			progress = Mathf.Clamp(progress, 0, 1);
			m_loadingBarFillImage.fillAmount = progress;
		}
	}
}
