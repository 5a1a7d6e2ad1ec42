/*
 * Runs the round loop as a state machine stepped once per frame in Update. Wave_Start counts down
 * an intro while resetting every node. Playing spawns enemies on a frame countdown and reads
 * transfer keys. When the wave timer runs out, KillEmAll destroys every enemy and leads to the
 * Wave_Clear upgrade shop, where Space starts the next wave. Enter toggles Paused from any state
 * and restores the remembered one. Node index 0 is treated as the core and indices 1 onward as
 * towers, and two-key selections persist across frames in firstSelect and secondSelect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public enum State 
    {
        Playing,
        Paused,
        Wave_Clear,
        Wave_Start,
        Defeat, 
        KillEmAll
    }

    public State game = State.Wave_Start;
    /// <summary>
    /// Holds the state to return to when Paused is left; it is written only when pausing.
    /// </summary>
    State previousState;
    public GameObject tidebreaker;
    public int cash = 0;
    /// <summary>
    /// towers is compared with zero in Playing to trigger defeat, and Wave_Start resets it to 4
    /// whatever the inspector holds.
    /// </summary>
    public int wave = 1, startAmount = 5, towers = 8;
    public float startSpeed = 5f;
    float spawnSpeed = 5f;
    /// <summary>
    /// Counts down frames, not seconds, until the next spawn, and is refilled with spawnSpeed times
    /// 60.
    /// </summary>
    public float lastSpawnTime = 0;
    int spawnAmount = 5;
    /// <summary>
    /// One entry is picked at random for each spawn, so the list must not be empty while Playing.
    /// </summary>
    public List<Spawn> spawns = new List<Spawn>(0);
    /// <summary>
    /// ready and timer count frames, not seconds: 300 frames of intro, and timer is seconds times
    /// 60.
    /// </summary>
    public int ready = 300, timer = 1800;
    /// <summary>
    /// Each state except KillEmAll sets all five canvases and enables exactly one.
    /// </summary>
    public Canvas pauseUI, gameUI, defeatUI, clearUI, startUI;
    public GameObject enemy;
    public Camera main;
    public Transform Q, E, Z, C;

    /// <summary>
    /// -1 means nothing selected. During play both hold node indices 0 to 4; in the shop
    /// firstSelect holds an upgrade code from 11 to 66 and secondSelect holds a tower index.
    /// </summary>
    public int firstSelect = -1, secondSelect = -1;

    /// <summary>
    /// Keypad 5, 8, 4, 6 and 2 map to indices 0 through 4, and only index 0 gets the full energy
    /// refill.
    /// </summary>
    public List<Node> nodes = new List<Node>(0);

    void Start()
    {
        spawnSpeed = startSpeed;
        spawnAmount = startAmount;
    }

    void ControlsPlay()
    {
        int control = -1;

        if (Input.GetKeyDown(KeyCode.Keypad5))
        {
            control = 0;
        }
        else if (Input.GetKeyDown(KeyCode.Keypad8))
        {
            control = 1;
        }
        else if (Input.GetKeyDown(KeyCode.Keypad4))
        {
            control = 2;
        }
        else if (Input.GetKeyDown(KeyCode.Keypad6))
        {
            control = 3;
        }
        else if (Input.GetKeyDown(KeyCode.Keypad2))
        {
            control = 4;
        }

        // Two presses make one transfer: the first key picks the sender, the second picks the
        // receiver, then both selections reset.
        if (control != -1)
        {
            if (firstSelect == -1)
            {
                firstSelect = control;
            }
            else
            {
                secondSelect = control;
                // Pressing the same key twice reaches Transfer with equal indices, which does
                // nothing, and still clears the selection.
                Transfer(nodes[firstSelect], nodes[secondSelect], firstSelect, secondSelect);

                firstSelect = -1;
                secondSelect = -1;
            }
        }

        // Moves the camera to one of four preset positions, and only the first matching key in a
        // frame counts.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            main.transform.position = Q.position;
        }
        else if (Input.GetKeyDown(KeyCode.E))
        {
            main.transform.position = E.position;
        }
        else if (Input.GetKeyDown(KeyCode.Z))
        {
            main.transform.position = Z.position;
        }
        else if (Input.GetKeyDown(KeyCode.C))
        {
            main.transform.position = C.position;
        }
    }

    /// <summary>
    /// Returns true only when Space is pressed; otherwise it handles one step of a two-key
    /// purchase, where a letter picks the upgrade and a later keypad key picks the tower.
    /// </summary>
    bool ControlsShop()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            return true;
        }
        int control = -1;

        if (firstSelect == -1)
        {
            if (Input.GetKeyDown(KeyCode.Q))
            {
                control = 11;
            }
            else if (Input.GetKeyDown(KeyCode.W))
            {
                control = 22;
            }
            else if (Input.GetKeyDown(KeyCode.E))
            {
                control = 33;
            }
            else if (Input.GetKeyDown(KeyCode.R))
            {
                control = 44;
            }
            else if (Input.GetKeyDown(KeyCode.T))
            {
                control = 55;
            }
            else if (Input.GetKeyDown(KeyCode.Y))
            {
                control = 66;
            }

            if (control != -1)
            {
                firstSelect = control;
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Keypad8))
            {
                control = 1;
            }
            else if (Input.GetKeyDown(KeyCode.Keypad4))
            {
                control = 2;
            }
            else if (Input.GetKeyDown(KeyCode.Keypad6))
            {
                control = 3;
            }
            else if (Input.GetKeyDown(KeyCode.Keypad2))
            {
                control = 4;
            }
            else if (Input.anyKeyDown)
            {
                control = firstSelect;
            }


            if (control != -1)
            {
                secondSelect = control;
                
                if (firstSelect != secondSelect)
                {
                    // secondSelect is 1 to 4 here, so the core at index 0 can never be upgraded.
                    Tower t = nodes[secondSelect].gameObject.GetComponent<Tower>();

                    switch (firstSelect)
                    {
                        case 11:
                            // Each upgrade caps at level 5 and needs cash strictly above its cost,
                            // so exactly 400 cash cannot buy a 400 power bank.
                            if (t.pBank < 5 && cash > Tower.pBankCo)
                            {
                                t.pBank++;
                                cash -= Tower.pBankCo;
                            }
                            break;

                        case 22:
                            if (t.reson < 5 && cash > Tower.resonCo)
                            {
                                t.reson++;
                                cash -= Tower.resonCo;
                            }
                            break;

                        case 33:
                            if (t.efCon < 5 && cash > Tower.efConCo)
                            {
                                t.efCon++;
                                cash -= Tower.efConCo;
                            }
                            break;

                        case 44:
                            if (t.fOWir < 5 && cash > Tower.fOWirCo)
                            {
                                t.fOWir++;
                                cash -= Tower.fOWirCo;
                            }
                            break;

                        case 55:
                            if (t.emGen < 5 && cash > Tower.emGenCo)
                            {
                                t.emGen++;
                                cash -= Tower.emGenCo;
                            }
                            break;

                        case 66:
                            if (t.rigRe < 5 && cash > Tower.rigReCo)
                            {
                                t.rigRe++;
                                cash -= Tower.rigReCo;
                            }
                            break;

                        default:
                            break;
                    }
                }

                firstSelect = -1;
                secondSelect = -1;
            }
        }
        return false;
    }

    void UpdateShop()
    {
        // clearUI must have a child named after each tower index that holds these six text
        // objects; otherwise Find returns null and the label lookup fails.
        clearUI.transform.Find("Money").GetComponent<Text>().text = "Cash: " + cash;

        for (int i = 1; i < nodes.Count; i++)
        {
            clearUI.transform.Find(i.ToString()).Find("pBank").GetComponent<Text>().text = "Power Bank: " + nodes[i].gameObject.GetComponent<Tower>().pBank.ToString();
            clearUI.transform.Find(i.ToString()).Find("reson").GetComponent<Text>().text = "Resonator: " + nodes[i].gameObject.GetComponent<Tower>().reson.ToString();
            clearUI.transform.Find(i.ToString()).Find("efCon").GetComponent<Text>().text = "Efficient Transmission: " + nodes[i].gameObject.GetComponent<Tower>().efCon.ToString();
            clearUI.transform.Find(i.ToString()).Find("fOWir").GetComponent<Text>().text = "Fiber Optic Wires: " + nodes[i].gameObject.GetComponent<Tower>().fOWir.ToString();
            clearUI.transform.Find(i.ToString()).Find("emGen").GetComponent<Text>().text = "Emergency Generator: " + nodes[i].gameObject.GetComponent<Tower>().emGen.ToString();
            clearUI.transform.Find(i.ToString()).Find("rigRe").GetComponent<Text>().text = "Rigged Reactor: " + nodes[i].gameObject.GetComponent<Tower>().rigRe.ToString();
        }
    }

    /// <summary>
    /// Moves one unit of link count: the sender's entry for the receiver drops and the receiver's
    /// entry for the sender rises. For example, 0 to 2 sets the core's nodes[2] to -1 and tower 2's
    /// nodes[0] to 1. Counts are unbounded and can go negative.
    /// </summary>
    public void Transfer(Node src, Node rcv, int sI, int rI)
    {
        if(sI != rI)
        {
            src.nodes[rI] -= 1;
            rcv.nodes[sI] += 1;
        }
    }
    

    void Update()
    {
        // Reset every frame so that leaving Paused restores normal time; the Paused case sets it
        // back to 0 later in the same frame.
        Time.timeScale = 1f; 
        switch (game)
        {
            case State.Wave_Start:
                // The node resets below repeat on every one of the intro frames, not just once.
                ready -= 1;
                pauseUI.enabled = false;
                gameUI.enabled = false;
                defeatUI.enabled = false;
                clearUI.enabled = false;
                startUI.enabled = true;

                Text head1 = startUI.transform.Find("Wave1").GetComponent<Text>();
                Text head2 = startUI.transform.Find("Wave2").GetComponent<Text>();
                // Each wave lasts 30 seconds more than the one before, so wave 3 gives 30 + 2 * 30
                // = 90.
                head1.text = "Survive for " + (30 + ((wave - 1) * 30)) + " seconds!";
                head2.text = head1.text;

                // The core refills completely, while each tower starts at energyMax divided by (6
                // - pBank): level 0 gives energyMax / 6, and level 5 gives the full energyMax.
                nodes[0].energy = nodes[0].energyMax;
                
                // Clears the core's transfer counts; the tower loop below reuses the core's array
                // length for each tower's array.
                for (int i = 0; i < nodes[0].nodes.Length; i++)
                {
                    nodes[0].nodes[i] = 0;
                }

                for (int i = 1; i < nodes.Count; i++)
                {
                    nodes[i].energy = nodes[i].energyMax / (6 - nodes[i].pBank);
                    nodes[i].ruin = false;
                    nodes[i].health = 2000;
                    // Set inside the loop, so it happens only when at least one tower exists, and
                    // it is 4 whatever nodes.Count is.
                    towers = 4;

                    // safety and rig are only switched on here, never off, so a bought emergency
                    // generator or rigged reactor rearms every wave.
                    if(nodes[i].emGen > 0)
                    {
                        nodes[i].safety = true;
                    }

                    if(nodes[i].rigRe > 0)
                    {
                        nodes[i].rig = true;
                    }

                    for (int j = 0; j < nodes[0].nodes.Length; j++)
                    {
                        nodes[i].nodes[j] = 0;
                    }
                }

                if (ready == 0)
                {
                    // The on-screen seconds at 60 frames a second: wave 2 gives 3600 frames.
                    timer = (30 + ((wave - 1) * 30)) * 60;
                    game = State.Playing;
                    // Refilled so that the next wave gets the same 300-frame intro.
                    ready = 300;
                }
                break;

            case State.Paused:
                pauseUI.enabled = true;
                gameUI.enabled = false;
                defeatUI.enabled = false;
                clearUI.enabled = false;
                startUI.enabled = false;
                // Freezes physics and time-scaled motion; Update keeps running, so Enter can still
                // unpause.
                Time.timeScale = 0f;
                break;

            case State.Defeat:

                pauseUI.enabled = false;
                gameUI.enabled = false;
                defeatUI.enabled = true;
                clearUI.enabled = false;
                startUI.enabled = false;

                Text defeat1 = defeatUI.transform.Find("Defeat1").GetComponent<Text>();
                Text defeat2 = defeatUI.transform.Find("Defeat2").GetComponent<Text>();
                Text defeat3 = defeatUI.transform.Find("Defeat3").GetComponent<Text>();

                // No branch of this switch leaves Defeat; pausing from it and unpausing returns to
                // Defeat.
                string defT = "You made it to wave " + wave;
                defeat3.text = defT;
                defeat2.text = defT;
                defeat1.text = defT;

                break;

            case State.Wave_Clear:
                // Shop labels are refreshed every frame while the clear screen is shown.
                UpdateShop();

                pauseUI.enabled = false;
                gameUI.enabled = false;
                defeatUI.enabled = false;
                clearUI.enabled = true;
                startUI.enabled = false;

                Text clear1 = clearUI.transform.Find("Wave1").GetComponent<Text>();
                Text clear2 = clearUI.transform.Find("Wave2").GetComponent<Text>();

                clear1.text = "Wave " + wave +" Complete!";
                clear2.text = clear1.text;

                spawnAmount = wave * 5;
                // The spawn interval shrinks with each wave: with startSpeed 5, after wave 1 it is
                // 25 / 7, about 3.57 seconds.
                spawnSpeed = 5f * startSpeed / (5 + wave * 2);
                bool startNewWave = ControlsShop();

                if (startNewWave)
                {
                    // wave advances only when the shop is left, and the selections are cleared so
                    // no half-made purchase carries into play.
                    wave += 1;
                    game = State.Wave_Start;
                    firstSelect = -1;
                    secondSelect = -1;
                }
                break;

            case State.Playing:
                ControlsPlay();

                pauseUI.enabled = false;
                gameUI.enabled = true;
                defeatUI.enabled = false;
                clearUI.enabled = false;
                startUI.enabled = false;

                // An interval of 25 / 7 seconds gives about 214.3 here, so the next spawn comes
                // 215 frames later.
                if (lastSpawnTime > 0)
                {
                    lastSpawnTime -= 1;
                }

                if (timer != 0)
                {
                    timer -= 1;

                    if (lastSpawnTime <= 0)
                    {
                        int sI = Random.Range(0, spawns.Count);
                        Spawn s = spawns[sI];
                        GameObject newEn = Instantiate(enemy, s.position, transform.rotation);
                        // The new enemy heads first toward the chosen spawn's start node.
                        newEn.GetComponent<Enemy>().target = s.start;
                        lastSpawnTime = spawnSpeed * 60;
                    }
                }
                else
                {
                    // Once the timer reaches 0, every object tagged Enemy takes damage equal to
                    // its maxhealth.
                    foreach (GameObject go in GameObject.FindGameObjectsWithTag("Enemy"))
                    {
                        go.GetComponent<Enemy>().Damage(go.GetComponent<Enemy>().maxhealth);
                    }

                    game = State.KillEmAll;
                }

                // The defeat check runs after the timer branch, so it overrides KillEmAll if both
                // happen on the same frame.
                if (towers == 0)
                {
                    game = State.Defeat;
                }
                break;
            case State.KillEmAll:
                // KillEmAll lasts exactly one frame: it plays the tidebreaker effect and moves
                // straight to the shop.
                tidebreaker.GetComponent<ParticleSystem>().Play();
                game = State.Wave_Clear;
                firstSelect = -1;
                secondSelect = -1;
                break;
        }

        // Pausing works from any state, including Wave_Start, Wave_Clear and Defeat, and a second
        // press restores the saved state. The switch has already run this frame, so the change
        // takes effect on the next frame.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            if (game == State.Paused)
            {
                game = previousState;
            }
            else
            {
                previousState = game;
                game = State.Paused;
            }
        }

        
    }
}
