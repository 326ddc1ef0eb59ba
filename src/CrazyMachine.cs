/*
 * Fires a flying filling with the chosen option and triggers the funnel's "Fire" animation.
 */
using UnityEngine;

public class CrazyMachine : MonoBehaviour {

    [SerializeField] private BackgroundSandwichFilling m_flyingSandwichFillingPrefab;
    [SerializeField] private Animator m_funnelAnimator;
    [SerializeField] private CameraManager m_cameraManager;
    [SerializeField] private float m_fillingFollowCameraThreshold;
    

    public void FireSandwichFilling(FillingOption a_sandwichFillingOption)
    {
        var fillingInstance = Instantiate(m_flyingSandwichFillingPrefab);
        fillingInstance.Launch(a_sandwichFillingOption);

        // If camera is too far, set filling parent to fixed position
        if (m_cameraManager.transform.position.y > m_fillingFollowCameraThreshold)
        {
            var parent = new GameObject();
            parent.transform.position = new Vector3(0, m_cameraManager.transform.position.y - m_fillingFollowCameraThreshold, 0);
            fillingInstance.transform.parent = parent.transform;
        }

        m_funnelAnimator.SetTrigger("Fire");
    }
}
