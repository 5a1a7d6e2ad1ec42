using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A core or tower: holds energy, sends it along its links each frame and takes enemy hits.
/// </summary>
public class Node : MonoBehaviour
{
    public Vector3 pos;
    public List<GameObject> neighbors = new List<GameObject>(0);
    /// <summary>
    /// One link counter per entry of GameManager.nodes: negative where this node sends, positive
    /// where it receives.
    /// </summary>
    public int[] nodes;
    public float energy, energyMax;
    public int health;
    public bool ruin, hit, safety, rig;
    public int pBank, reson, efCon, fOWir, emGen, rigRe;
    public GameManager gm;

    void Start()
    {
        pos = transform.position;
        nodes = new int[gm.nodes.Count];
    }

    protected virtual void Update()
    {
        if (gm.game == GameManager.State.Playing)
        {
            for (int i = 0; i < nodes.Length; i++)
            {
                if (nodes[i] < 0)
                {
                    // A link uses the better upgrade of its two ends: fiber optic wires send more
                    // each frame, efficient transmission loses less of it on the way.
                    Node rcv = gm.nodes[i];
                    float sent = System.Math.Min(-nodes[i] * (1 + System.Math.Max(fOWir, rcv.fOWir)), energy);
                    energy -= sent;
                    rcv.energy = System.Math.Min(rcv.energy + sent * (5 + System.Math.Max(efCon, rcv.efCon)) / 10, rcv.energyMax);
                }
            }

            // The emergency generator refills a live tower once; GameManager rearms it each wave.
            if (safety && !ruin && energy <= 0)
            {
                energy = energyMax * emGen / 5;
                safety = false;
            }
        }
    }

    /// <summary>
    /// Kills the enemy when this node holds at least its health in energy, earning its maxhealth
    /// in cash; else all the energy goes into damage and the enemy goes on.
    /// </summary>
    public void EnemyHitBarrier(Enemy enemy)
    {
        if (energy >= enemy.health)
        {
            energy -= enemy.health;
            gm.cash += (int)enemy.maxhealth;
            enemy.Damage(enemy.health);
        }
        else
        {
            enemy.Damage(energy);
            energy = 0;
        }
    }

    public void EnemyHitTower(int dmg)
    {
        health -= dmg;
        hit = true;
        if (health <= 0)
        {
            ruin = true;
            gm.towers -= 1;
        }
    }
}
