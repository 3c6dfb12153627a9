/*
 * Quits the application when confirmed; otherwise plays a click and hides this panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class PanelQuitGame : MonoBehaviour
{
    public void QuitGame(bool areYouSure)
    {
        if(areYouSure)
        {
            Application.Quit();
        }
        else
        {
            AudioManager.Instance.PressButton();
            gameObject.SetActive(false);
        }
    }
}
