using UnityEngine;

/// <summary>
/// Sends statistics to the portal through the page's API. StartingMenuManager creates one instance,
/// which is kept across scenes.
/// </summary>
public class KongregateWrapper : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void SendStatistic(string statisticName, int value)
    {
        Application.ExternalCall("kongregate.stats.submit", statisticName, value);
    }
}
