/*
 * Mirrors game state on a minimap display every frame: the wave timer, which links carry
 * transfers, each tower's status sprite, and every node's energy percentage drawn as digit
 * sprites. It reads GameManager's nodes list by fixed index: 0 is the core, 1 is upper right, 2 is
 * lower left, 3 is upper left and 4 is lower right. It also consumes each tower's hit flag by
 * clearing it once shown, so a hit sprite lasts until the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Minimap : MonoBehaviour
{
    public Image UL2LL, UL2UR, UR2LR, LL2LR, Core2UR, Core2UL, Core2LL, Core2LR, TowerUL, TowerUR, TowerLR, TowerLL, Core;

    public Sprite innerOn, innerOff, outerOff, hit, dead, norm;

    /// <summary>
    /// Digit sprites chosen by the numeric value of each character that Numbers parses.
    /// </summary>
    public Sprite one, two, thr, fou, fiv, six, sev, eig, nin, zer;

    public GameManager gm;
    public Text timer;


    // Update is called once per frame
    void Update()
    {
        // Shows the raw count of frames left in the wave, not seconds.
        timer.text = gm.timer.ToString();


        // A core link lights whenever the core's count toward that index is nonzero, negative
        // counts included.
        if (gm.nodes[0].nodes[1] != 0)
        {
            Core2UR.sprite = innerOn;
        }
        else
        {
            Core2UR.sprite = innerOff;
        }

        if (gm.nodes[0].nodes[2] != 0)
        {
            Core2LL.sprite = innerOn;
        }
        else
        {
            Core2LL.sprite = innerOff;
        }

        if (gm.nodes[0].nodes[3] != 0)
        {
            Core2UL.sprite = innerOn;
        }
        else
        {
            Core2UL.sprite = innerOff;
        }

        if (gm.nodes[0].nodes[4] != 0)
        {
            Core2LR.sprite = innerOn;
        }
        else
        {
            Core2LR.sprite = innerOff;
        }
        // Outer links work the other way: the image is hidden, not swapped, while that tower pair
        // has a nonzero count.
        if (gm.nodes[1].nodes[3] != 0)
        {
            UL2UR.enabled = false;
        }
        else
        {
            UL2UR.enabled = true;
        }

        if (gm.nodes[1].nodes[4] != 0)
        {
            UR2LR.enabled = false;
        }
        else
        {
            UR2LR.enabled = true;
        }

        if (gm.nodes[2].nodes[3] != 0)
        {
            UL2LL.enabled = false;
        }
        else
        {
            UL2LL.enabled = true;
        }

        if (gm.nodes[2].nodes[4] != 0)
        {
            LL2LR.enabled = false;
        }
        else
        {
            LL2LR.enabled = true;
        }

        Numbers(TowerUL, gm.nodes[3]);
        Numbers(TowerUR, gm.nodes[1]);
        Numbers(TowerLL, gm.nodes[2]);
        Numbers(TowerLR, gm.nodes[4]);
        Numbers(Core, gm.nodes[0]);


        // hit takes priority over ruin for one frame and is cleared here, so each hit flashes
        // once.
        if (gm.nodes[3].hit)
        {
            TowerUL.sprite = hit;
            gm.nodes[3].hit = false;
        }
        else if (gm.nodes[3].ruin)
        {
            TowerUL.sprite = dead;
        }
        else 
        {
            TowerUL.sprite = norm;
        }
        
        if (gm.nodes[1].hit)
        {
            TowerUR.sprite = hit;
            gm.nodes[1].hit = false;
        }
        else if (gm.nodes[1].ruin)
        {
            TowerUR.sprite = dead;
        }
        else
        {
            TowerUR.sprite = norm;
        }

        if (gm.nodes[2].hit)
        {
            TowerLL.sprite = hit;
            gm.nodes[2].hit = false;
        }
        else if (gm.nodes[2].ruin)
        {
            TowerLL.sprite = dead;
        }
        else
        {
            TowerLL.sprite = norm;
        }

        if (gm.nodes[4].hit)
        {
            TowerLR.sprite = hit;
            gm.nodes[4].hit = false;
        }
        else if (gm.nodes[4].ruin)
        {
            TowerLR.sprite = dead;
        }
        else
        {
            TowerLR.sprite = norm;
        }
    }

    void Numbers(Image tgt, Node n)
    {
        string str;

        // Adding 1000 gives a fixed leading 1 to skip and keeps leading zeros for values from 0 to
        // 100 percent. For example, 45 percent gives "1045", which is drawn as 0, 4, 5.
        int e = (int)(n.energy / n.energyMax * 100) + 1000;
        str = e.ToString();

        for (int i = 1; i < str.Length; i++)
        {
            Image digit = null;
            switch (i)
            {
                case 1:
                    // DigitIII shows the hundreds, DigitII the tens and DigitI the ones; a fifth
                    // character matches no case and is skipped.
                    digit = tgt.transform.Find("Power").Find("DigitIII").GetComponent<Image>();
                    break;
                case 2:
                    digit = tgt.transform.Find("Power").Find("DigitII").GetComponent<Image>();
                    break;
                case 3:
                    digit = tgt.transform.Find("Power").Find("DigitI").GetComponent<Image>();
                    break;
            }

            if (digit != null)
            {
                switch (int.Parse(str[i].ToString()))
                {
                    case 0:
                        digit.sprite = zer;
                        break;
                    case 1:
                        digit.sprite = one;
                        break;
                    case 2:
                        digit.sprite = two;
                        break;
                    case 3:
                        digit.sprite = thr;
                        break;
                    case 4:
                        digit.sprite = fou;
                        break;
                    case 5:
                        digit.sprite = fiv;
                        break;
                    case 6:
                        digit.sprite = six;
                        break;
                    case 7:
                        digit.sprite = sev;
                        break;
                    case 8:
                        digit.sprite = eig;
                        break;
                    case 9:
                        digit.sprite = nin;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
