/*
 * Updates a tower's visuals every frame and handles its ruin. It sizes the resonator shockwave,
 * colors the tower by power, fades the barrier with energy, and fires a one-time rigged-reactor
 * blast on ruin. Upgrade prices are shared statics that GameManager's shop reads.
 */
using UnityEngine;

public class Tower : Node
{
    /// <summary>
    /// Shop prices; a purchase needs cash strictly above the price.
    /// </summary>
    public static int pBankCo = 400, resonCo = 700, efConCo = 300, fOWirCo = 300, emGenCo = 200, rigReCo = 1000;

    public bool power;
    public SpriteRenderer tower, barrier;
    public ParticleSystem shock;
    public GameObject blast;
    protected override void Update()
    {
        base.Update();
        if(reson > 0)
        {
            shock.Play();
            ParticleSystem.MainModule settings = shock.main;
            settings.startSpeed = 10 + reson * 10;
            // The particle speed and the shockwave collider scale both grow by 10 per resonator
            // level, so level 2 gives 30.
            shock.gameObject.transform.parent.Find("Shockwave").localScale = new Vector3(10 + reson * 10, 10 + reson * 10, 0);
        }

        if (gm.game == GameManager.State.Playing)
        {
            if (!ruin)
            {
                power = energy > 0;
                if (power)
                {
                    tower.color = new Color(1f, 1f, 0f);
                }
                else
                {
                    tower.color = new Color(0.2509804f, 0.2509804f, 0.2509804f);
                }
            }

            // Barrier alpha is half the energy fraction, so full energy shows at 0.5.
            barrier.color = new Color(0f, 1f, 1f, (energy / energyMax) / 2);
        }
        if (ruin)
        {
            if (rigRe > 0 && rig)
            {
                GameObject bl = Instantiate(blast);
                bl.transform.position = transform.position;
                bl.GetComponent<RigBlast>().dmg = rigRe;
                bl.GetComponent<RigBlast>().radius = rigRe;
                // Clearing rig makes the blast fire once per ruin; Wave_Start sets it again when
                // rigRe is above 0.
                rig = false;
            }
            energy = 0;
            power = false;

            tower.color = new Color(0f, 0f, 0f);
        }
    }
}
