/*
 * Exposes a public Quit method that closes the running application.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitGame : MonoBehaviour
{
   public void Quit()
    {
        Application.Quit();
    }
}
