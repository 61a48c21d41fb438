/*
 * Runs the game's fixed-step loop. Each tick it completes a deferred start-up, renews a reminder
 * notification every half hour, waits on the battle-setup routine, handles held buttons and camera
 * zoom, runs at most one of three exclusive battle branches, and then pumps a non-blocking socket.
 * The first battle branch plays the computer-side soldierAlien turn (aim, fire, move or hand
 * over), the second lets soldierNeutral units wander, and the third replays an opponent action.
 * The socket pump sends socketPut, collects socketGet until the length named in its header
 * arrives, then decodes it by the option bytes f20 and f21 into bases, soldiers, research and
 * battle state. Fields such as timeAsk, isSetBattle, fMessage, stateMenu0 and messageOpt carry
 * work from a decoded reply to a later tick.
 */
using System;
using System.Net.Sockets;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

using UnityEngine.Advertisements;
using Assets.SimpleAndroidNotifications;

public partial class TalbeVan : MonoBehaviour
{
//  ------------------------------------------------------
    void FixedUpdate()
    {
        // These locals are shared scratch for every branch of the method: i, j, k, n and n2 serve
        // both as loop counters and as decoded counts. Several branches test the value a search
        // loop leaves behind, for example i < 3500 after the aiming sweep or j >= maxSoldiers
        // after a soldier lookup. Reusing one of them between such a loop and its test changes
        // behaviour.
        int i, j, k, n, n1, n2, n5;
        // x and y carry a base id and a soldier id read from a reply, and a unit is identified
        // only by the pair, so unit lookups compare both fields. x also carries bare base ids that
        // are matched against bases[0..3].
        uint   x;
        ushort y;
        // f, f1 and f2 are reused in turn. f2 is the time multiplier for the fire check, then the
        // best squared distance, then a position weight, then a random heading in the neutral
        // branch.
        float  f, f1, f2;
        // q keeps the active alien's Euler angles from before the aiming sweep, so each probe
        // rebuilds the heading from that start instead of adding rotations on top of each other.
        Vector3 q;
        // fMove starts true each tick and is cleared as soon as the active computer-side unit
        // pauses, reloads, fires or moves. The hand-over to the next unit runs only while it is
        // still true, so a unit takes at most one action per tick.
        bool    fMove = true;
        // rgo receives the replacement object instantiated when a dismantled secondary building is
        // rebuilt.
        GameObject  rgo;
        // cb holds a single decoded byte that is tested before use: a bitmask of finished building
        // types, or a research-list count compared against 100.
        byte    cb;
        // str and str2 assemble message text. str may stay null when nothing is appended, and
        // string concatenation then prints it as empty.
        string  str, str2;
        // excep is a progress marker for the reply decoder. The outer catch writes it into
        // log.txt, so a logged value shows the last stage reached before an exception.
        int excep = 0;

//Force initializing -------------------------
        if (notStarted <= 0) {
            // Start-up is deferred while notStarted is zero or negative. Each tick adds one, and
            // Start2 runs on the tick the counter reaches 1. Example: from -2 the next two ticks
            // only count to -1 and then 0, and the third reaches 1 and calls Start2. From then on
            // the block is skipped.
            notStarted++;//Level(1)!!!!!
            // Returning here skips everything below, including the socket pump, until the counter
            // passes zero.
            if (notStarted <= 0) return;
            Start2();
        }

//Timer for send a note ----------------------
        timeNote -= Time.fixedDeltaTime;
        // timeNote counts down by the fixed step. When it runs out it is reset to 1800 seconds, so
        // the reminder below is rescheduled at most once per half hour of running time.
        if (timeNote <= 0f) {
            timeNote = 1800f;//TimeOut send: 30 min
            // Cancelling all pending notifications first keeps a single reminder queued. Each
            // renewal moves its delivery to 23 hours after the latest renewal, so it only appears
            // if no renewal happens for that long.
            NotificationManager.CancelAll();
            NotificationManager.SendWithAppIcon(
                TimeSpan.FromHours(23), constString[152],//title
                constString[153],//text
                new Color(0, 0.6f, 1), NotificationIcon.Message
            );
        }
//setBattle renewal process ------------------
        if (isSetBattle) {
            // isSetBattle is raised after a battle snapshot has been decoded. Until setBattle
            // returns true, every tick ends here, so input, the battle branches and the socket
            // pump all wait for the battle scene to finish building.
            if (setBattle()) isSetBattle = false;//Finish setBattle
            return;
        }

//Long key -----------------------------------
        i = (int)eventButton.GetButton(Time.fixedDeltaTime);
        if (i > 0) clickButton(i);

//for 3D map renewal -------------------------
        if (menuCam.activeSelf) {
            // fCamField holds the zoom control being held. 1801 divides fieldOfView by 1.01 per
            // tick and 1802 multiplies it by 1.01. The bound is tested before the change, so the
            // value can pass it by one step: from 1.67 one more zoom-in gives about 1.653, and
            // then it stops.
            switch (fCamField) {
                case 1801://Increase fov
                    // Example: starting at 40 degrees, ten ticks of zoom-in give 40 / 1.01^10,
                    // about 36.2 degrees.
                    if (camera1.fieldOfView > 1.66f) camera1.fieldOfView /= 1.01f;
                    if (menuInBattleFire.activeSelf) {
                        // Only one aiming ray exists at a time. The old one is destroyed before
                        // showRay builds a new one from the selected soldier's weapon point
                        // GOArmX[nomArm] to rayShotPoint.
                        Destroy(rayShot);
                        // The width 0.025 is scaled by tan(fieldOfView / radDeg) divided by a
                        // fixed tangent. The ray's thickness therefore grows and shrinks with the
                        // view angle and keeps a similar size on screen while zooming.
                        rayShot = showRay(soldierBattle[nomSoldier].GOArmX[nomArm].transform.position, rayShotPoint, 0.025f * (float)(Math.Tan(camera1.fieldOfView / radDeg) / Math.Tan(0.17453292519943295)), matRedRay);
                    }
                    break;
                case 1802://Decrease fov
                    // Zoom-out mirrors the branch above with a cap near 41 degrees, and redraws
                    // the aiming ray with the same width rule.
                    if (camera1.fieldOfView < 41f) camera1.fieldOfView *= 1.01f;
                    if (menuInBattleFire.activeSelf) {
                        Destroy(rayShot);
                        rayShot = showRay(soldierBattle[nomSoldier].GOArmX[nomArm].transform.position, rayShotPoint, 0.025f * (float)(Math.Tan(camera1.fieldOfView / radDeg) / Math.Tan(0.17453292519943295)), matRedRay);
                    }
                    break;
            }
        }
        
//for single process renewal -----------------
        if (stateMenu0 == 0) {

            // The reply decoder below sets fMessage to 255 when a reply's byte 22 is 255 and f20
            // is nonzero. The next tick with no busy flags in stateMenu0 clears it and sends one
            // sendAskMessage request.
            if (fMessage == 255) {

                fMessage = 0;
                sendAskMessage();

            } else {
                // A state of 128 or more means a battle search is pending. timeAsk is re-armed by
                // decoded replies, for example to 5 seconds when the search menu is shown, so each
                // such reply allows one re-send here. newBattle is 40 when state is exactly 128
                // and 43 for other values.
                if (state >= 128) {//Getting new message
                    if (timeAsk > 0f) {
                        // The countdown acts on the first tick it crosses zero. timeAsk then stays
                        // at or below zero, so nothing repeats until a reply sets it again.
                        timeAsk -= Time.fixedDeltaTime;
                        if (timeAsk <= 0f) {//Again getting new battle
                            if (state == 128) newBattle = 40; else newBattle = 43;
                            // sendNewBattle reads the newBattle code chosen on the line above.
                            sendNewBattle();
                        }
                    }
                } else
                if ((state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) != 0 && stepInBattle == 0) {//Second steps in battle
                    // In a human-side battle where it is not this client's step (stepInBattle 0),
                    // the same one-shot timer polls for the opponent's next action. Replies set it
                    // to 0.5 seconds after an action and to 5 seconds when there is no news.
                    if (timeAsk > 0f) {
                        timeAsk -= Time.fixedDeltaTime;
                        if (timeAsk <= 0f) {//Getting connect
                            sendAskMessage();
                        }
                    }
                }
            }
        }

//for single process battle process renewal --
        if (stateMenu == 0 && stateMenu0 == 0 && stepInBattle == 0 && (state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) == 0 && state != 0) {//in battle... and step of alian
            // f2 is the multiplier on timeArm[nomArm] that a shot must cover. It stays 1 unless
            // the weapon kind below raises it to 1.5.
            f2 = 1f;
            if (soldierAlienPause > 0) {
                // The code sets soldierAlienPause to 15 when it activates a unit, giving 15 ticks
                // of stillness before the unit acts. Clearing fMove blocks firing, moving and
                // handing over on those ticks.
                soldierAlienPause--;//Freeze between go on to next alien
                fMove = false;
            } else {
                // arm[0] is the held weapon. Its low byte is the loaded round count and bits 8 to
                // 13 (mask 0x3f after the shift) are the weapon kind. kolFire becomes the rounds
                // one shot needs for that kind; kinds not listed keep whatever kolFire last held.
                switch (soldierAlien[nomSoldierAlien].arm[0] >> 8 & 0x3f) {
                    case 1: case 3: case 5: kolFire = 1; break;//1, 3 or 5 pixels
                    case 7: kolFire =  4; break;//7 pixels
                    // Kinds 9 and 15 also need one and a half times the weapon's time, so with
                    // timeArm 16 such a shot waits for 24 time units.
                    case 9: kolFire =  1; f2 = 1.5f; break;//9 pixels
                    case 15: kolFire = 3; f2 = 1.5f; break;//15 pixels
                }
//for recharge -----------------
                if ((soldierAlien[nomSoldierAlien].arm[0] & 255) < kolFire && soldierAlien[nomSoldierAlien].time >= 24) {//idArm of soldierAlien[nomSoldierAlien].arm[0]!=0(see checkReady())
                    for (i = 3; i < 12; i++) {
                        if ((soldierAlien[nomSoldierAlien].arm[0] >> 8) + 1 == soldierAlien[nomSoldierAlien].arm[i] >> 8) {//Next arm
                            // sendBattleRecharge is issued for the reload. P_BUSY makes stateMenu0
                            // nonzero, which keeps this branch from running until the flag is
                            // cleared, and clearing fMove stops the fire and move checks this
                            // tick.
                            sendBattleRecharge();
                            stateMenu0 |= P_BUSY;
                            fMove = false;
                            break;
                        }
                    }
                }
            }
            // A shot needs no action yet this tick, at least one loaded round, and time of at
            // least timeArm[nomArm] times f2. Example: timeArm 20 with kind 15 needs 30 time
            // units.
            if (fMove && (soldierAlien[nomSoldierAlien].arm[0] & 255) > 0 && soldierAlien[nomSoldierAlien].time >= timeArm[nomArm]*f2) {//find target
                q = soldierAlien[nomSoldierAlien].GO.transform.eulerAngles;
                // The unit's own collider is switched off so the line casts, which start at its
                // position, are not stopped by the unit itself. It is switched back on after the
                // sweep.
                soldierAlien[nomSoldierAlien].GO.GetComponent<Collider>().enabled = false;
//Scanning of soldiers under smoke==================
                for (i = 0; i < maxSoldierBase; i++) {
                    // health counts damage up toward healthMax, and a unit counts as alive while
                    // health is below it, matching the kill checks in the step-result decoder.
                    // Alive human soldiers within 400 position units of an active smoke have their
                    // collider turned off and the smoke's turned on, so the sweep's line casts
                    // meet the smoke instead of the soldier. Soldier positions are divided by 100
                    // when placed in the world.
                    if (soldierBattle[i].idBase != 0 && soldierBattle[i].health < soldierBattle[i].healthMax) {
                        for (j = 0; j < 16; j++) {
                            if (smoke[j].time != 0 && Math.Pow(smoke[j].posX - soldierBattle[i].posX, 2) + Math.Pow(smoke[j].posZ - soldierBattle[i].posZ, 2) < 400*400) {
                                soldierBattle[i].GO.GetComponent<Collider>().enabled = false;
                                smoke[j].GO.GetComponent<Collider>().enabled = true;
                                break;
                            }
                        }
                    }
                }
//==================================================
                for (i = 0; i < 3500; i++) {//scanning 360 gradus for opponents
                    // The sweep tests offsets of plus and minus i/20 degrees from the saved
                    // heading for i from 0 to 3499. That covers both sides up to 174.95 degrees in
                    // 0.05-degree steps. Each probe starts from the restored heading, so i = 400
                    // tests q.y + 20 and then q.y - 20.
                    soldierAlien[nomSoldierAlien].GO.transform.Rotate(0f, i / 20f, 0f);//+
                    // A heading is accepted when nothing lies between the unit's position and its
                    // weapon point (Linecast returns false) and targetAlien with option 1 also
                    // accepts it.
                    if (!Physics.Linecast(soldierAlien[nomSoldierAlien].GO.transform.position, soldierAlien[nomSoldierAlien].GOArmX[nomArm].transform.position) && targetAlien(soldierAlien[nomSoldierAlien], 1)) {
                        // After the first accepted heading the unit keeps turning in 0.05-degree
                        // steps until the weapon line is blocked or targetAlien rejects the
                        // heading, for at most 99 steps. When the loop ends, j - 1 extra steps had
                        // stayed accepted.
                        for (j = 1; j < 100; j++) {//search same target (center)
                            soldierAlien[nomSoldierAlien].GO.transform.Rotate(0f, 0.05f, 0f);
                            if (Physics.Linecast(soldierAlien[nomSoldierAlien].GO.transform.position, soldierAlien[nomSoldierAlien].GOArmX[nomArm].transform.position)) break;
                            if (!targetAlien(soldierAlien[nomSoldierAlien], 1)) break;
                        }
                        // Half of that run, rounded up, is added to i so the final aim sits near
                        // the middle of the accepted arc. Example: the first hit is at i = 400 and
                        // acceptance ends at j = 10, so i grows by ceil(9 / 2) = 5 and the aim
                        // becomes 405 / 20 = 20.25 degrees.
                        i += (int)Math.Ceiling((j - 1) / 2f);
                        // The heading is rebuilt from identity, the saved angles and the final
                        // offset, so the probing rotations leave no drift.
                        soldierAlien[nomSoldierAlien].GO.transform.rotation = Quaternion.identity;
                        soldierAlien[nomSoldierAlien].GO.transform.Rotate(q.x, q.y, q.z);
                        soldierAlien[nomSoldierAlien].GO.transform.Rotate(0f, i / 20f, 0f);
                        // Leaving the loop with i below 3500 signals, after the colliders are
                        // restored, that a target heading was found.
                        break;
                    }
                    // The start heading is restored before the opposite side is probed.
                    soldierAlien[nomSoldierAlien].GO.transform.rotation = Quaternion.identity;
                    soldierAlien[nomSoldierAlien].GO.transform.Rotate(q.x, q.y, q.z);
                    soldierAlien[nomSoldierAlien].GO.transform.Rotate(0f, -i / 20f, 0f);//-
                    // The negative side repeats the same search with the turn direction reversed,
                    // and its final heading is q.y minus i/20.
                    if (!Physics.Linecast(soldierAlien[nomSoldierAlien].GO.transform.position, soldierAlien[nomSoldierAlien].GOArmX[nomArm].transform.position) && targetAlien(soldierAlien[nomSoldierAlien], 1)) {
                        for (j = 1; j < 100; j++) {//search same target (center)
                            soldierAlien[nomSoldierAlien].GO.transform.Rotate(0f, -0.05f, 0f);
                            if (Physics.Linecast(soldierAlien[nomSoldierAlien].GO.transform.position, soldierAlien[nomSoldierAlien].GOArmX[nomArm].transform.position)) break;
                            if (!targetAlien(soldierAlien[nomSoldierAlien], 1)) break;
                        }
                        i += (int)Math.Ceiling((j - 1) / 2f);
                        soldierAlien[nomSoldierAlien].GO.transform.rotation = Quaternion.identity;
                        soldierAlien[nomSoldierAlien].GO.transform.Rotate(q.x, q.y, q.z);
                        soldierAlien[nomSoldierAlien].GO.transform.Rotate(0f, -i / 20f, 0f);
                        break;
                    }
                    // Both probes for this i failed. The start heading is restored before the
                    // next, wider offset.
                    soldierAlien[nomSoldierAlien].GO.transform.rotation = Quaternion.identity;
                    soldierAlien[nomSoldierAlien].GO.transform.Rotate(q.x, q.y, q.z);
                }
//for soldierBattle under smoke
                for (j = 0; j < maxSoldierBase; j++) {
                    // Every alive human soldier's collider is switched back on and every active
                    // smoke's collider off, undoing the swap made before the sweep.
                    if (soldierBattle[j].idBase != 0 && soldierBattle[j].health < soldierBattle[j].healthMax) soldierBattle[j].GO.GetComponent<Collider>().enabled = true;
                }
                for (j = 0; j < 16; j++) {
                    if (smoke[j].time != 0) smoke[j].GO.GetComponent<Collider>().enabled = false;
                }

                soldierAlien[nomSoldierAlien].GO.GetComponent<Collider>().enabled = true;
                // i below 3500 means the sweep found a heading. Otherwise the unit neither turns
                // nor fires and falls through to the move check.
                if (i < 3500) {
                    // eulerAngles.y lies in 0 to 360. It is folded into -180 to 180 and stored in
                    // hundredths of a degree so it fits the short posRY. Example: 350.5 degrees
                    // becomes -9.5 and is stored as -950.
                    if (soldierAlien[nomSoldierAlien].GO.transform.eulerAngles.y <= 180) {
                        soldierAlien[nomSoldierAlien].posRY = (short)Math.Round(soldierAlien[nomSoldierAlien].GO.transform.eulerAngles.y * 100);
                    } else {
                        soldierAlien[nomSoldierAlien].posRY = (short)Math.Round((soldierAlien[nomSoldierAlien].GO.transform.eulerAngles.y - 360f) * 100);
                    }
                    // The transform is then set from the rounded posRY, so the model's heading
                    // equals the stored value exactly.
                    soldierAlien[nomSoldierAlien].GO.transform.rotation = Quaternion.identity;
                    soldierAlien[nomSoldierAlien].GO.transform.Rotate(0, soldierAlien[nomSoldierAlien].posRY / 100f, 0);
//Shots launch=============================
                    nomBullet = 0;
                    // Each series starts from bullet slot 0. The bullet carries the weapon kind,
                    // starts at the weapon point, and flies along the heading plus a random
                    // spread. The spread is rnd.Next(-refArm, refArm) hundredths of a degree
                    // divided by 9 / (-1 - timeGame / 2160000) + 10. That divisor is 1 at timeGame
                    // 0 and 5.5 at 2160000, and it approaches 10 as timeGame grows, so the spread
                    // narrows toward a tenth.
                    bullet[nomBullet] = new Bullet(proBullet, (byte)(soldierAlien[nomSoldierAlien].arm[0] >> 8 & 63),
                        soldierAlien[nomSoldierAlien].GOArmX[nomArm].transform.position,//End of the arm
                        soldierAlien[nomSoldierAlien].GO.transform.eulerAngles.y + (rnd.Next(-refArm[nomArm], refArm[nomArm])/100f)/(9 / (-1f - timeGame / 2160000f) + 10)
                    );
                    // traceBullet runs on slot 0 before nomBullet moves to 1. The shot sound plays
                    // at xVolume[2] scaled by volume / 10.
                    traceBullet(nomBullet);
                    nomBullet++;
                    audio1.PlayOneShot(clip[2], xVolume[2]*volume/10);
//This fire should be sent to the client as a first fire of series imposing after the other one (in the for operator)
                    stateMenu0 |= P_FIRE;
                    // P_FIRE, set just above, keeps the branch closed while the series plays. This
                    // switch sets the series pattern and charges its time. Kinds 1, 3 and 9 fire
                    // one round with no interval. Kind 5, on a coin flip with at least 1.5 times
                    // timeArm of time and 5 rounds, fires 5 with timeFire 6 for 1.5 times timeArm.
                    // Kind 7 always uses timeFire 6 and fires 7 on the same conditions with 7
                    // rounds, otherwise 4. Kind 15 fires 3.
                    switch (soldierAlien[nomSoldierAlien].arm[0] >> 8 & 0x3f) {
                        case 1: case 3: case 9: timeFire = 0;  kolFire = 1; tipFire = 0; soldierAlien[nomSoldierAlien].time -= (byte)timeArm[nomArm]; break;
                        // Example for kind 5: timeArm 20, time 35, 6 rounds. If rnd.Next(0, 2)
                        // gives 0, 35 covers 30, so five rounds go with tipFire 1 and time drops
                        // to 5; otherwise one round goes and time drops to 15. The byte cast
                        // truncates, so 1.5 times 15 charges 22.
                        case 5: if (rnd.Next(0, 2) == 0 && soldierAlien[nomSoldierAlien].time >= 1.5 * timeArm[nomArm] && (soldierAlien[nomSoldierAlien].arm[0] & 255) >= 5) { timeFire =  6; kolFire = 5; tipFire = 1; soldierAlien[nomSoldierAlien].time -= (byte)(1.5f * timeArm[nomArm]); } else { timeFire =  0;  kolFire = 1; tipFire = 0; soldierAlien[nomSoldierAlien].time -= (byte)timeArm[nomArm]; } break;
                        case 7: timeFire =  6; if (rnd.Next(0, 2) == 0 && soldierAlien[nomSoldierAlien].time >= 1.5 * timeArm[nomArm] && (soldierAlien[nomSoldierAlien].arm[0] & 255) >= 7) { kolFire = 7; tipFire = 1; soldierAlien[nomSoldierAlien].time -= (byte)(1.5f * timeArm[nomArm]); } else { kolFire = 4; tipFire = 0; soldierAlien[nomSoldierAlien].time -= (byte)timeArm[nomArm]; } break;
                        case 15: timeFire = 6; kolFire = 3; tipFire = 1; soldierAlien[nomSoldierAlien].time -= (byte)timeArm[nomArm]; break;
                    }

                    // Clearing fMove stops the move check and the hand-over below for this tick.
                    fMove = false;

                    // The camera is placed at the fixed battle offsets camMainBattleX,
                    // camMainBattleY and camMainBattleZ from the acting unit; every camera move in
                    // the battle code uses the same offsets.
                    camMain.transform.position = new Vector3(camMainBattleX + soldierAlien[nomSoldierAlien].GO.transform.position.x, camMainBattleY, camMainBattleZ + soldierAlien[nomSoldierAlien].GO.transform.position.z);
                }//Shots launch===========================
            }
//--------------------------------------------------
//for moving
            if (fMove && soldierAlien[nomSoldierAlien].time >= 10 && kolMove < 4) {//Soldier can move and not do FIRE and max kolMove is 3!!!
                // f2 starts as the largest accepted squared distance, 200000 (about 447 world
                // units), and j as -1 for no target.
                f2 = 200000;
                j = -1;
                // The nearest alive human soldier is chosen by squared horizontal distance between
                // GameObjects, ignoring any closer than 15 units (squared distance 225). Example:
                // soldiers at squared distances 100, 900 and 400 pick the one at 400.
                for (i = 0; i < maxSoldierBase; i++) {//Fiding to closed under hit enemy
                    if (soldierBattle[i].idBase == 0 || soldierBattle[i].health >= soldierBattle[i].healthMax) continue;//Destroid || < healthMax
                    f = (soldierBattle[i].GO.transform.position.x - soldierAlien[nomSoldierAlien].GO.transform.position.x) * (soldierBattle[i].GO.transform.position.x - soldierAlien[nomSoldierAlien].GO.transform.position.x) + (soldierBattle[i].GO.transform.position.z - soldierAlien[nomSoldierAlien].GO.transform.position.z) * (soldierBattle[i].GO.transform.position.z - soldierAlien[nomSoldierAlien].GO.transform.position.z);
                    if (f > 225f && f2 > f) {//!!!
                        f2 = f;//Save distance for battle distance only
                        j = i;
                    }
                }
                // If no soldier qualifies, j stays -1, no move is ordered and fMove stays true, so
                // the turn passes to the next unit below.
                if (j >= 0) {//Closed target
                    // The destination is f times the target's position plus f2 times the unit's
                    // own, at y 0. Each weight comes from its own draw of 0 to 9 in steps of 0.04:
                    // f runs from 0.2 up to 0.56, and f2 from 0.8 down to 0.44. With both draws 0
                    // the point lies a fifth of the way toward the target.
                    f  = 0.2f + rnd.Next(0, 10) * 0.1f * 0.4f;//find point of 20%-80% distance
                    f2 = 0.8f - rnd.Next(0, 10) * 0.1f * 0.4f;
                    // The NavMeshAgent is enabled to walk there at speed 3.5. P_MOVE keeps the
                    // branch closed during the walk, timeMove restarts from 0, and kolMove counts
                    // the order.
                    soldierAlien[nomSoldierAlien].nMAgent.enabled = true;
                    soldierAlien[nomSoldierAlien].nMAgent.destination = new Vector3(f * soldierBattle[j].GO.transform.position.x + f2 * soldierAlien[nomSoldierAlien].GO.transform.position.x, 0, f * soldierBattle[j].GO.transform.position.z + f2 * soldierAlien[nomSoldierAlien].GO.transform.position.z);
                    soldierAlien[nomSoldierAlien].nMAgent.speed = 3.5f;
                    stateMenu0 |= P_MOVE;//for moving
                    timeMove = 0f;
                    kolMove++;
                    fMove = false;
                }
            }
//for every next soldier fighter
            if (fMove) {
                // A unit that took no action this tick is finished. Its NavMeshObstacle is enabled
                // so later movers route around it, and nomSoldierAlien then advances to the next
                // alive unit.
                soldierAlien[nomSoldierAlien].nMObstacle.enabled = true;//hit to immovable persona!!!
                for (;;) {
                    nomSoldierAlien++;
                    // The list ends at index 20 or at the first slot with idBase 0, because
                    // decoded opponents are packed from slot 0 and the remaining slots are
                    // cleared.
                    if (nomSoldierAlien >= 20 || soldierAlien[nomSoldierAlien].idBase == 0) {
//for NEXT start hit of BattleStand
                        if (state != TURN_NEUTRAL) {
                            // Outside the neutral state the step is closed with sendBattleStep,
                            // and stepInBattle 1 hands the turn to this client.
                            sendBattleStep();
                            stepInBattle = 1;
                        } else {
                            // In the neutral state the first alive soldierNeutral takes over. The
                            // camera moves to it, its obstacle is swapped off, kolMove is reset,
                            // it gets a 15-tick pause, and stepInBattle 2 selects the neutral
                            // branch on later ticks. With no alive neutral the step is closed as
                            // above.
                            for (nomSoldierNeutral = 0; nomSoldierNeutral < 20; nomSoldierNeutral++) {//find fighter
                                if (soldierNeutral[nomSoldierNeutral].health < soldierNeutral[nomSoldierNeutral].healthMax) break;
                            }
                            if (nomSoldierNeutral < 20) {//next neautral fighter finding...
                                camMain.transform.position = new Vector3(camMainBattleX + soldierNeutral[nomSoldierNeutral].GO.transform.position.x, camMainBattleY, camMainBattleZ + soldierNeutral[nomSoldierNeutral].GO.transform.position.z);
                                soldierNeutral[nomSoldierNeutral].nMObstacle.enabled = false;
                                setObstacle((soldierNeutral[nomSoldierNeutral].shield & 0x3f) < BASE_ROBOT_1);
                                kolMove = 0;
                                soldierAlienPause = 15;
                                stepInBattle = 2;//step of neutral
                            } else {
                                sendBattleStep();
                                stepInBattle = 1;//step of battleStand
                            }
                        }
//-------------------------------------------
                        break;
                    }
                    // The next alive unit is activated: the camera moves to it, setArm prepares
                    // its weapon, its obstacle is switched off so its own agent can move, kolMove
                    // is reset and a 15-tick pause starts before it acts.
                    if (soldierAlien[nomSoldierAlien].health < soldierAlien[nomSoldierAlien].healthMax) {
                        camMain.transform.position = new Vector3(camMainBattleX + soldierAlien[nomSoldierAlien].GO.transform.position.x, camMainBattleY, camMainBattleZ + soldierAlien[nomSoldierAlien].GO.transform.position.z);
                        setArm(soldierAlien[nomSoldierAlien]);
                        soldierAlien[nomSoldierAlien].nMObstacle.enabled = false;
                        setObstacle(true);
                        kolMove = 0;
                        soldierAlienPause = 15;
                        break;
                    }
                }
            }
        } else
//-----------------------------------------------
//for single process battle process renewal 2 -
//neutral -------------------------------------
        if (stateMenu == 0 && stateMenu0 == 0 && stepInBattle == 2 && (state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) == 0 && state == TURN_NEUTRAL) {//in battle... and step neautral
            // Up to three moves are ordered (kolMove 0, 1 and 2) while the unit has at least 10
            // time units. Time is not reduced here, so kolMove alone limits the count. The first
            // neutral starts at kolMove 0 and later ones at a random 0 to 4, so some get fewer
            // moves or none.
            if (soldierNeutral[nomSoldierNeutral].time >= 10 && kolMove < 3) {//Soldier can move and not do FIRE and max kolMove is 2!!!
//find point to move
                f2 = rnd.Next(-180, 180);
                // The random heading is a whole number of degrees from -180 to 179 and the
                // distance runs from 6.0 to 17.9 units in tenths. x gets distance times sin and z
                // gets distance times cos. Example: heading 90 and distance 10 place the target 10
                // units along x.
                f  = rnd.Next(60, 180) / 10f;
                f1 = f * (float)Math.Cos(f2 / radDeg);
                f  = f * (float)Math.Sin(f2 / radDeg);
                soldierNeutral[nomSoldierNeutral].nMAgent.enabled = true;
                soldierNeutral[nomSoldierNeutral].nMAgent.destination = new Vector3(soldierNeutral[nomSoldierNeutral].GO.transform.position.x + f, 0, soldierNeutral[nomSoldierNeutral].GO.transform.position.z + f1);
                soldierNeutral[nomSoldierNeutral].nMAgent.speed = 3.5f;
                stateMenu0 |= P_MOVE;//for moving
                timeMove = 0f;
                kolMove++;
                fMove = false;
            }
//for every next soldier fighter
            if (fMove) {
                // A neutral that did not move this tick is finished. Its obstacle goes back on and
                // the next alive neutral is sought; reaching the end closes the step with
                // sendBattleStep and stepInBattle 1.
                soldierNeutral[nomSoldierNeutral].nMObstacle.enabled = true;//hit to immovable persona!!!
                for (;;) {
                    nomSoldierNeutral++;
                    if (nomSoldierNeutral >= 20 || soldierNeutral[nomSoldierNeutral].idBase == 0) {
                        sendBattleStep();
                        stepInBattle = 1;
                        break;
                    }
                    if (soldierNeutral[nomSoldierNeutral].health < soldierNeutral[nomSoldierNeutral].healthMax) {//Found
                        camMain.transform.position = new Vector3(camMainBattleX + soldierNeutral[nomSoldierNeutral].GO.transform.position.x, camMainBattleY, camMainBattleZ + soldierNeutral[nomSoldierNeutral].GO.transform.position.z);
                        setArm(soldierNeutral[nomSoldierNeutral]);
                        soldierNeutral[nomSoldierNeutral].nMObstacle.enabled = false;
                        setObstacle(true);
                        kolMove = rnd.Next(0, 5);
                        soldierAlienPause = 15;
                        break;
                    }
                }
            }
//-------------------------------------
//for soldierBattle process needed response
        } else
        if (stateMenu == 0 && stateMenu0 == 0 && (state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) != 0 && stepInBattle == 0) {//in battle
//for process needed response
            if (soldierAlienPause > 0) {
                // Opponent-action replay: messageOpt holds the action decoded from the last reply.
                // After each 15-tick pause the switch runs once and messageOpt becomes 255, which
                // matches no case, so each action is replayed a single time.
                soldierAlienPause--;
            } else {
                switch (messageOpt) {
                    case 0: case 1://0 - fire 1, 1 - fire 2
//To syncronized client ------------
                        soldierAlien[nomSoldierAlien].GO.transform.position = new Vector3(soldierAlien[nomSoldierAlien].posX / 100f, 0, soldierAlien[nomSoldierAlien].posZ / 100f);
                        // Before replaying, the unit is snapped to the reported position and
                        // heading, converted from hundredths, so the replay starts from the
                        // sender's pose.
                        soldierAlien[nomSoldierAlien].GO.transform.rotation = Quaternion.identity;
                        soldierAlien[nomSoldierAlien].GO.transform.Rotate(0, soldierAlien[nomSoldierAlien].posRY / 100f, 0);
//Shots launch (next)----------------------
                        nomBullet = 0;
                        // The remote shot reuses the lastRicochet point and firstNapr direction
                        // that the decoder stored in slot 0. Both are read from the old slot
                        // before the new Bullet replaces it, because the constructor arguments are
                        // evaluated first.
                        bullet[nomBullet] = new Bullet(proBullet, (byte)(soldierAlien[nomSoldierAlien].arm[0] >> 8 & 63), bullet[nomBullet].lastRicochet, bullet[nomBullet].firstNapr);
                        traceBullet(nomBullet);
                        nomBullet++;
                        audio1.PlayOneShot(clip[2], xVolume[2]*volume/10);

                        // P_FIRE keeps the replay paused until the flag is cleared.
                        stateMenu0 |= P_FIRE;
                        break;
                    case 2://2 - Soldier throws his arm
                        soldierAlien[nomSoldierAlien].GO.transform.position = new Vector3(soldierAlien[nomSoldierAlien].posX / 100f, 0, soldierAlien[nomSoldierAlien].posZ / 100f);
                        soldierAlien[nomSoldierAlien].GO.transform.rotation = Quaternion.identity;
                        soldierAlien[nomSoldierAlien].GO.transform.Rotate(0, soldierAlien[nomSoldierAlien].posRY / 100f, 0);
                        // Animation 99 together with P_THROW starts the throw.
                        setAnim(soldierAlien[nomSoldierAlien], 99);
                        stateMenu0 |= P_THROW;
                        break;
                    case 4://4 - Soldier changes his arm
                        soldierAlien[nomSoldierAlien].GO.transform.position = new Vector3(soldierAlien[nomSoldierAlien].posX / 100f, 0, soldierAlien[nomSoldierAlien].posZ / 100f);
                        soldierAlien[nomSoldierAlien].GO.transform.rotation = Quaternion.identity;
                        soldierAlien[nomSoldierAlien].GO.transform.Rotate(0, soldierAlien[nomSoldierAlien].posRY / 100f, 0);
                        // A weapon change refreshes the held weapon and stops the animation
                        // without setting a busy flag.
                        setArm(soldierAlien[nomSoldierAlien]);
                        setAnim(soldierAlien[nomSoldierAlien], STOP);
                        break;
                    case 11://11 - Soldier moves
                        // A move goes through the NavMeshAgent to the reported position.
                        // setObstacle receives true for units whose shield kind (low 6 bits) is
                        // below BASE_ROBOT_1. Time and energy are then refilled to their maxima.
                        soldierAlien[nomSoldierAlien].nMObstacle.enabled = false;
                        setObstacle((soldierAlien[nomSoldierAlien].shield & 0x3f) < BASE_ROBOT_1);
                        soldierAlien[nomSoldierAlien].nMAgent.enabled = true;
                        soldierAlien[nomSoldierAlien].nMAgent.destination = new Vector3(soldierAlien[nomSoldierAlien].posX / 100f, 0, soldierAlien[nomSoldierAlien].posZ / 100f);
                        soldierAlien[nomSoldierAlien].nMAgent.speed = 3.5f;
                        stateMenu0 |= P_MOVE;//for moving
                        timeMove = 0f;
                        soldierAlien[nomSoldierAlien].time   = soldierAlien[nomSoldierAlien].timeMax;
                        soldierAlien[nomSoldierAlien].energy = soldierAlien[nomSoldierAlien].energyMax;
                        break;
                    // The impact strength comes from the top two bits of arm[0]: kolFire = 20 - 4
                    // * (arm[0] >> 14) - 1, giving 19, 15, 11 or 7. Example: arm[0] 0x8000 shifts
                    // to 2, so kolFire is 11. Impact animation 2 then plays at double speed.
                    case 12://12 - armorShock: go to tree
                        soldierAlien[nomSoldierAlien].GO.transform.position = new Vector3(soldierAlien[nomSoldierAlien].posX / 100f, 0, soldierAlien[nomSoldierAlien].posZ / 100f);
                        soldierAlien[nomSoldierAlien].GO.transform.rotation = Quaternion.identity;
                        soldierAlien[nomSoldierAlien].GO.transform.Rotate(0, soldierAlien[nomSoldierAlien].posRY / 100f, 0);
//kolFire========
                        kolFire = (short)(20 - 4*(soldierAlien[nomSoldierAlien].arm[0] >> 14) - 1);//Z - strong of impact
//============================
                        setAnim(soldierAlien[nomSoldierAlien], 2);//Impact animation
                        soldierAlien[nomSoldierAlien].animator.speed = 2f;
                        break;
                    case 13://13 - armorShock: pick up the set
                        // Pickup: the item is ground[soldierSetArm], whose index arrived with the
                        // action. Its kind (bits 8 to 13 of arm) decides whether its GameObject is
                        // destroyed. Every listed kind then removes the entry by shifting later
                        // entries down and clearing the freed last slot.
                        soldierAlien[nomSoldierAlien].GO.transform.position = new Vector3(soldierAlien[nomSoldierAlien].posX / 100f, 0, soldierAlien[nomSoldierAlien].posZ / 100f);
                        soldierAlien[nomSoldierAlien].GO.transform.rotation = Quaternion.identity;
                        soldierAlien[nomSoldierAlien].GO.transform.Rotate(0, soldierAlien[nomSoldierAlien].posRY / 100f, 0);
                        setArm(soldierAlien[nomSoldierAlien]);
                        setAnim(soldierAlien[nomSoldierAlien], STOP);
//Set in object: arm (and ammo), ally poeple, another ally stuff animate, another ally stuff poepmetal!
                        switch (ground[soldierSetArm].arm >> 8 & 0x3f) {
                            // For these kinds the item's GameObject is destroyed before the entry
                            // is removed.
                            case  1: case  3: case  5: case  7: case  9: case 11: case 12: case 15: case 17: case 19:
                            case 21: case 33: case 35: case 37: case 39: case 41: case 43: case 51: case 53: case 55:
                                Destroy(groundGO[soldierSetArm]);
                                countGround--;
                                // Removal shifts the entries after soldierSetArm down by one, and
                                // the loop ends with i equal to the new countGround, the old last
                                // index, which is then cleared. Example: countGround 5 and index 2
                                // copy 3 to 2 and 4 to 3, then clear 4.
                                for (i = soldierSetArm; i < countGround; i++) {
                                    ground[i] = ground[i+1];
                                    groundGO[i] = groundGO[i+1];
                                }
                                groundGO[i] = null;//NULL, because index out of range
                                ground[i] = new Ground();
                                break;
                            // For these kinds the entry is removed but the GameObject is not
                            // destroyed here; only the arrays' reference to it is dropped.
                            case  2: case  4: case  6: case  8: case 10: case 16: case 18: case 20: case 22: case 23:
                            case 24: case 32: case 34: case 36: case 38: case 40: case 42: case 44: case 52: case 54:
                            case 56: case 63:
                                countGround--;
                                for (i = soldierSetArm; i < countGround; i++) {
                                    ground[i] = ground[i+1];
                                    groundGO[i] = groundGO[i+1];
                                }
                                groundGO[i] = null;//NULL, because index out of range
                                ground[i] = new Ground();
                                break;
                            // Kind 31 carries a soldier id in arm. A low byte below 128 picks a
                            // soldierBattle, otherwise a soldierAlien, whose idSoldier matches in
                            // its low 7 bits. The matching model is parented at the local origin
                            // of soldierBattle[nomSoldier] and deactivated before the entry is
                            // removed.
                            case 31://stuff poepmetal
//Conditions of friend/foe stuff is opposite with Poepmetal stuff!
                                if ((ground[soldierSetArm].arm & 255) < 128) {//Ally -> foe
                                    for (i = 0; i < maxSoldierBase; i++) {
                                        if (soldierBattle[i].idBase == 0) continue;
                                        if ((soldierBattle[i].idSoldier & 127) == (ground[soldierSetArm].arm & 127)) {
                                            soldierBattle[i].GO.transform.SetParent(soldierBattle[nomSoldier].GO.transform, false);
                                            soldierBattle[i].GO.transform.localPosition = Vector3.zero;
                                            soldierBattle[i].GO.SetActive(false);
                                            break;
                                        }
                                    }
                                } else {//Foe -> ally
                                    for (i = 0; i < maxSoldierBase; i++) {
                                        if (soldierAlien[i].idBase == 0) continue;
                                        if ((soldierAlien[i].idSoldier & 127) == (ground[soldierSetArm].arm & 127)) {
                                            soldierAlien[i].GO.transform.SetParent(soldierBattle[nomSoldier].GO.transform, false);
                                            soldierAlien[i].GO.transform.localPosition = Vector3.zero;
                                            soldierAlien[i].GO.SetActive(false);
                                            break;
                                        }
                                    }
                                }
                                countGround--;
                                for (i = soldierSetArm; i < countGround; i++) {
                                    ground[i] = ground[i+1];
                                    groundGO[i] = groundGO[i+1];
                                }
                                groundGO[i] = null;//NULL, because index out of range
                                ground[i] = new Ground();
                                break;
                        }
                        break;
                    // Special hit: the impact animation plays at normal speed. A ray is then cast
                    // from 0.4 units above the unit along its heading, with sin for x and cos for
                    // z, for up to 300 units.
                    case 14://Special piece of hit
                        soldierAlien[nomSoldierAlien].GO.transform.position = new Vector3(soldierAlien[nomSoldierAlien].posX / 100f, 0, soldierAlien[nomSoldierAlien].posZ / 100f);
                        soldierAlien[nomSoldierAlien].GO.transform.rotation = Quaternion.identity;
                        soldierAlien[nomSoldierAlien].GO.transform.Rotate(0, soldierAlien[nomSoldierAlien].posRY / 100f, 0);
                        setAnim(soldierAlien[nomSoldierAlien], 2);//Impact animation
                        soldierAlien[nomSoldierAlien].animator.speed = 1f;
//For Face Object dismantle
                        Physics.Raycast(soldierAlien[nomSoldierAlien].GO.transform.position + 0.4f*Vector3.up, new Vector3((float)Math.Sin(soldierAlien[nomSoldierAlien].GO.transform.eulerAngles.y/radDeg), 0, (float)Math.Cos(soldierAlien[nomSoldierAlien].GO.transform.eulerAngles.y/radDeg)), out hit, 300);
                        // Only an object within 1.5 units is a candidate, and its name must parse
                        // as a 16-bit number of at least 1000; otherwise nomDismantleObject is -1.
                        // Example: a collider named 1204 gives 1204, while one named 504 or with
                        // letters gives -1.
                        if (hit.distance < 1.5f) {
                            try {
                                dismantleObject = hit.collider.gameObject;
                                nomDismantleObject = Int16.Parse(hit.collider.name);
                                if (nomDismantleObject < 1000) nomDismantleObject = -1;
                            } catch (FormatException) {
                                nomDismantleObject = -1;
                            }
                        } else {
                            nomDismantleObject = -1;
                        }
//END: For Face Object dismantle

                        stateMenu0 |= P_BUSY;
                        // P_BUSY, set just above, keeps the replay paused until the flag is
                        // cleared.
                        break;
                }
                // A new 15-tick pause starts, and messageOpt 255 marks the action as replayed.
                soldierAlienPause = 15;

                messageOpt = 255;//All soldierAliens processes
            }
        }

//for soket renewal 3 ------------------------
        if (badSocket) {
            // After a socket failure the loading indicator is hidden, and a wait indicator is
            // shown if flagWaitConnect is set. timeWaitConnect accumulates fixed steps.
            hiddenLoading();
            if (flagWaitConnect) {
                showWaitConnect();
            }
            timeWaitConnect += Time.fixedDeltaTime;
            // After 5 seconds the request is retried according to tipConnect: 0 re-sends
            // sendGetAll, 2 sendGetBanner, and 3 reopens the socket with openSocket. repeatSocket
            // allows two retries (0 to 1 and 1 to 2); on the next timeout it is reset and
            // badSocket cleared, giving up.
            if (timeWaitConnect >= 5) {//TimeOut send: 5 sec
                Debug.Log("repeatSocket " + repeatSocket + "  tipConnect " + tipConnect);
                if (repeatSocket < 2) {//MAX times send
                    repeatSocket++;
                    switch (tipConnect) {
                        case 0: badSocket = false; sendGetAll(); break;
                        case 2: badSocket = false; sendGetBanner(); break;
                        case 3: openSocket(); break;//Opening connect
                    }
                } else {//Give it up
                    repeatSocket = 0;
                    badSocket = false;
                }
            }
        } else {
            // With no failure pending, the wait indicator stays hidden.
            hiddenWaitConnect();
        }

        if (readySocket) {
            // sockState drives the exchange: 0 waits until the socket can write and sends the
            // request, and 1 reads the reply until it is complete.
            switch (sockState) {
                case 0:
                    try {
                        // Poll with a zero timeout does not block, and SelectWrite turns true once
                        // the connection is up and data can be sent. The whole request,
                        // socketPut.buf from 0 to nomIn, goes in one Send. Shutting down the send
                        // side signals the end of the request while the receive side stays open
                        // for the reply.
                        if (sock.Poll(0, SelectMode.SelectWrite)) {//Sending data...
                            sockState = 1;
                            // The receive count and the inactivity timer restart before sending,
                            // so the timeout below measures from the send.
                            socketGet.kolGet = 0; timeConnect = 0f;
                            try {
                                n = sock.Send(socketPut.buf, 0, socketPut.nomIn, 0);
                      sock.Shutdown(SocketShutdown.Send);//I expect the end of sending from the server!
                                hiddenWaitConnect();
                            } catch (Exception ex3) {
                                // A send failure marks badSocket, which starts the retry timer
                                // above, and stops the pump. The socket and any open fs are
                                // closed, and the exception is appended to log.txt under dir.
                                badSocket = true; readySocket = false;
                                sock.Close();
                                if (fs != null) { fs.Close(); fs = null; }
                                File.AppendAllText(dir + "/log.txt", "[Socket error 0] " + ex3 + "\n\n");
                                Debug.Log("Socket0 Exception " + ex3);
                            }

                        } else

                        if (sock.Poll(0, SelectMode.SelectError)) {//Sending not allowed!
                            // SelectError reports a failed connection attempt. It is handled like
                            // a send failure, with its own log tag.
                            badSocket = true; readySocket = false;
                            sock.Close();
                            if (fs != null) { fs.Close(); fs = null; }
                            File.AppendAllText(dir + "/log.txt", "[Socket error 1]\n\n");
                            Debug.Log("Socket error 1");
                        }

                    } catch (Exception ex0) {
                        badSocket = true; readySocket = false;
                        sock.Close();
                        if (fs != null) { fs.Close(); fs = null; }
                        File.AppendAllText(dir + "/log.txt", "[Socket error 2] " + ex0 + "\n\n");
                        Debug.Log("Socket2 Exception " + ex0);
                    }
                    break;
                case 1:
                    try {
                        // SelectRead is true when data has arrived or the peer has closed the
                        // connection; Available tells the two apart.
                        if (sock.Poll(0, SelectMode.SelectRead)) {//Recieved data...
                            try {
                                // Reading Available can throw on a closed socket. That case is
                                // treated as a failure and leaves the switch.
                                received = sock.Available;
                            } catch (Exception ex1) {
                                badSocket = true; readySocket = false;
                                sock.Close();
                                if (fs != null) { fs.Close(); fs = null; }
                                File.AppendAllText(dir + "/log.txt", "[Socket error 4] " + ex1 + "\n\n");
                                Debug.Log("Socket4 Exception " + ex1);
                                break;
                            }
                            if (received > 0) {//
                                excep = 1; timeConnect = 0f;//Go
                                // Bytes are appended at kolGet, limited to the room left in
                                // socketGet.buf. Example: with a 4096-byte buffer, kolGet 4000 and
                                // 300 bytes available, 96 are read now and the rest on later
                                // ticks.
                                received = sock.Receive(socketGet.buf, socketGet.kolGet, Math.Min(received, socketGet.buf.Length - socketGet.kolGet), 0);
                                socketGet.kolGet += received;
                                // timeConnect restarts on every chunk. wasGet counts every byte
                                // received, including bytes already flushed to fs.
                                wasGet += received;

                            } else {//Connect ends... There something worng
                                // A readable socket with nothing available means the peer closed.
                                // The tick leaves the switch without reading and readySocket stays
                                // set, so if nothing more arrives the 10-second timeout below
                                // closes the socket.
                                excep = 2;
                                if (received > 0) {//kolGet==0 and isConnected==true!!!====
                                    badSocket = true; readySocket = false;
                                    sock.Close();
                                    sock.Disconnect(true);
                                    if (fs != null) { fs.Close(); fs = null; }
                                    File.AppendAllText(dir + "/log.txt", "[connect close: " + sock.Connected + "]\n\n");
                                    Debug.Log("connect close " + sock.Connected);
                                }
                                break;
                            }
                            // The header is parsed while mustGet is still 0, once at least 22
                            // bytes are in. It yields a key from offset 0, the total reply length
                            // mustGet from offset 10, and the option bytes f20 and f21 at offsets
                            // 20 and 21. A key different from keyGame closes the socket without
                            // raising badSocket, so no retry follows.
                            if (mustGet == 0 && socketGet.kolGet >= 22) {//Didnt get data 
                                excep = 3;
                                socketGet.nomOut = 0;
                                keyGet = socketGet.getLong();
                                if (keyGet != keyGame) {//Foreign application
                                    readySocket = false;
                                    sock.Close();
                                    if (fs != null) { fs.Close(); fs = null; }
                                    Debug.Log("bad key");
                                    break;
                                }
                                socketGet.nomOut = 10;
                                mustGet = socketGet.getInt();
                                f20 = socketGet.buf[20];
                                f21 = socketGet.buf[21];
                                Debug.Log("option0 " + f20 + "/" + f21);
                            }
                            // When fs is set, the reply is streamed to it instead of being kept in
                            // memory. Each time the buffer fills, or once wasGet reaches mustGet,
                            // the buffered bytes are written and kolGet restarts at 0. The first
                            // block (blockWrite 0) skips the first 24 bytes, and later blocks are
                            // written whole.
                            if (fs != null) {//for load file (See prog idea ver 18)
                                excep = 4;
                                if (socketGet.kolGet >= socketGet.buf.Length || (mustGet > 0 && wasGet >= mustGet)) {
                                    if (blockWrite++ == 0) {
                                        fs.Write(socketGet.buf, 24, socketGet.kolGet - 24);
                                    } else {
                                        fs.Write(socketGet.buf, 0, socketGet.kolGet);
                                    }
                                    socketGet.kolGet = 0;
                                }
                            }
                            // The reply is complete once the buffer holds at least mustGet bytes.
                            // Example: a mustGet of 1000 arriving as 400, 400 and 200 completes on
                            // the third chunk.
                            if (mustGet > 0 && socketGet.kolGet >= mustGet) {//GET answer full loading...True
                                excep = 5;

                                // Completion ends the exchange before decoding: the retry state is
                                // cleared, reading stops, and the socket and fs are closed. The
                                // body is then decoded from the buffer.
                                badSocket = false;//END wait connect
                                repeatSocket = 0;
                                readySocket = false;//STOP getting data
                                sock.Close();
                                if (fs != null) { fs.Close(); fs = null; }
                                Debug.Log("option " + f20 + "/" + f21);
                                // Body reads start at offset 24 with the server's timeGame, and
                                // later reads continue in sequence. The order of the getX calls
                                // below must therefore follow the reply layout exactly.
                                socketGet.nomOut = 24;//Time for sync
                                timeGame = socketGet.getUInt();//Time for sync
                                Debug.Log("timeGame " + timeGame);
                                // On the main menu (stateMenu 1), a nonzero timeGame is shown
                                // through strTime(timeGame / 75).
                                if (stateMenu == 1 && timeGame > 0) menuMainTimeText.text = strTime(timeGame / 75);
                                excep = 6;

                                Debug.Log("socketGet.buf[22] " + socketGet.buf[22]);

                                // Byte 22 is a secondary code decoded before the option switch: 2
                                // means no opponent was found and 3 means one was.
                                switch (socketGet.buf[22]) {
                                    case 2://If client not found!
                                        // The rank index is the bit length of a 16-bit level mask,
                                        // counted by shifting right until zero. Example: 0x0005
                                        // (binary 101) gives 3, so rankText[3] is used, and 0
                                        // gives rankText[0]. The same count produces ranks
                                        // throughout the decoder.
                                        i = 0;
                                        j = socketGet.getUShort();
                                        while (j != 0) {
                                            i++;
                                            j = j >> 1;
                                        }
                                        showMenuSearch();

                                        showMessage(rankText[i] + " " + socketGet.getString() + " " + constString[43], 0, 0);
                                        // After the notice, a new battle request with newBattle 41
                                        // goes out at once.
                                        newBattle = 41;
                                        sendNewBattle();
                                        break;
                                    case 3://If client is found
                                        i = 0;
                                        j = socketGet.getUShort();
                                        while (j != 0) {
                                            i++;
                                            j = j >> 1;
                                        }
                                        showMessage(rankText[i] + " " + socketGet.getString() + " " + constString[44], 0, -1);

                                        // A found opponent is followed by countSearchBase entries
                                        // of id, type and name, which fill searchBase from slot 0.
                                        countSearchBase = socketGet.getByte();
                                        for (i = 0; i < countSearchBase; i++) {
                                            searchBase[i].id   = socketGet.getUInt();
                                            searchBase[i].tip  = socketGet.getByte();
                                            searchBase[i].name = socketGet.getString();
                                        }
                                        break;
                                }

                                excep = 7;

                                // f20 selects the reply type and f21 its variant. Most cases
                                // decode a fixed sequence of fields, so the order of reads inside
                                // a case is the layout of that reply.
                                switch (f20) {
                                    case 255: switch (f21) {
                                        // Type 255 with variant 2 or 3 drops the client id and
                                        // shows the nickname form. Variant 5 opens this
                                        // application's store page, built from
                                        // Application.identifier.
                                        case 2: case 3: idClient = 0; showNicForm(); hiddenLoading(); break;
                                        case 5://Для WinMain не пройдёт
                                            Application.OpenURL("market://details?id=" + Application.identifier);
                                            break;
                                    } break;
                                    case 0:
                                        excep = 8;
                                        // Type 0 carries an optional message, and a first byte of
                                        // 0 means none. When one is present, messageTime and a
                                        // message kind follow, and saveMessage runs after the kind
                                        // is handled.
                                        if (socketGet.getByte() > 0) {//Easy answer
                                            messageTime = socketGet.getULong();
                                            switch (socketGet.getByte()) {
                                                case 0://You have new month
                                                    Debug.Log("0/0");
                                                    // New month: funds, sponsorSum, nomMonth, rating,
                                                    // sponsorDsum and badFunds come first. sponsorCount
                                                    // is read only after the text is built, matching the
                                                    // reply order.
                                                    funds          = socketGet.getInt();
                                                    sponsorSum     = socketGet.getInt();
                                                    nomMonth       = socketGet.getShort();
                                                    rating         = socketGet.getInt();
                                                    sponsorDsum    = socketGet.getInt();
                                                    badFunds       = socketGet.getByte();
//Logic of this option is a informe about new month and amendment base changes----
                                                    if (sponsorDsum > 0) {
                                                        // A plus sign is prefixed only for a positive
                                                        // change. A negative number prints its own minus,
                                                        // and zero prints bare.
                                                        str = "+";
                                                    } else {
                                                        str = string.Empty;
                                                    }
                                                    // badFunds 0 gives the plain report, and 1 or 2
                                                    // appends the warning text constString[49]. Values
                                                    // of 3 and above use a different heading and ending
                                                    // with message type -2 and also hide the main menu.
                                                    if (badFunds == 0) {//Everything ok
                                                        showMessage(constString[45] + "\r\n\r\n" + constString[46] + " " + nomMonth + "     " + constString[47] + " " + rating + "\r\n" + constString[48] + " " + str + sponsorDsum, 0, 0);
                                                    } else if (badFunds < 3) {//Bad funds - changed count of research or not full manufacture
                                                        showMessage(constString[45] + "\r\n\r\n" + constString[46] + " " + nomMonth + "     " + constString[47] + " " + rating + "\r\n" + constString[48] + " " + str + sponsorDsum + constString[49], 0, 0);
                                                    } else {//Bad funds - uninterrest of base need leave the server
                                                        showMessage(constString[50] + "\r\n\r\n" + constString[46] + " " + nomMonth + "     " + constString[47] + " " + rating + "\r\n" + constString[48] + " " + str + sponsorDsum + constString[51], 0, -2);
                                                        hiddenMenuMain();
                                                    }

                                                    sponsorCount = socketGet.getShort();
                                                    break;

                                                case 8://Client's level is down
                                                    showMessage(constString[122], 0, 0);
                                                    // fRescue is raised along with the level-down
                                                    // notice.
                                                    fRescue = true;
                                                    break;

                                                case 9://Second steps in battle or for waite of mysteriant
                                                    // An opponent action is ignored unless this client
                                                    // is in a human-battle state, and the break comes
                                                    // before any field is read.
                                                    if ((state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) == 0) break;
//Calculating trace------------------------
                                                    messageOpt = socketGet.getByte();
                                                    Debug.Log("0/9/" + messageOpt);
                                                    // For fire actions (0 and 1), kolFire follows, then
                                                    // one direction per round in hundredths of a degree,
                                                    // stored in bullet[i].firstNapr.
                                                    switch (messageOpt) {//0-fire1, 1-fire2, 2-throw
                                                        case 0: case 1:
                                                            kolFire = socketGet.getByte();
                                                            for (i = 0; i < kolFire; i++) {
                                                                bullet[i].firstNapr = socketGet.getShort() / 100f;
                                                            }
                                                            break;
                                                    }
//To syncronized client --------------------
                                                    x = socketGet.getUInt();
                                                    y = socketGet.getUShort();
                                                    for (j = 0; j < maxSoldierBase; j++) {
                                                        // The acting unit is found by base id and soldier
                                                        // id, then its position, heading, energy, health and
                                                        // twelve arm slots are read. For a throw (messageOpt
                                                        // 2) the arm values are read but discarded, so the
                                                        // held weapon stays as it was.
                                                        if (x == soldierAlien[j].idBase && y == soldierAlien[j].idSoldier) {//
                                                            soldierAlien[j].posX       = socketGet.getShort();
                                                            soldierAlien[j].posZ       = socketGet.getShort();
                                                            soldierAlien[j].posRY      = socketGet.getShort();
                                                            soldierAlien[j].energy     = socketGet.getByte();
                                                            soldierAlien[j].health     = socketGet.getByte();
                                                            for (k = 0; k < 12; k++) {
                                                                if (messageOpt == 2) {
                                                                    socketGet.getUShort();//0 - fire1, 1 - fire2, 2 - throw
                                                                } else {
                                                                    soldierAlien[j].arm[k] = socketGet.getUShort();
                                                                }
                                                            }
                                                            // The unit becomes the active replay unit. The
                                                            // camera moves to it unless an active smoke lies
                                                            // within 300 position units, in which case the
                                                            // camera stays where it is.
                                                            nomSoldierAlien = (short)j;
                                                            for (k = 0; k < 16; k++) {//Find smoke
                                                                if (smoke[k].time != 0 && Math.Pow(smoke[k].posX-soldierAlien[j].posX, 2)+Math.Pow(smoke[k].posZ-soldierAlien[j].posZ, 2) < 300*300) break;
                                                            }
                                                            if (k == 16) {//Smoke not found
                                                                camMain.transform.position = new Vector3(camMainBattleX + soldierAlien[nomSoldierAlien].GO.transform.position.x, camMainBattleY, camMainBattleZ + soldierAlien[nomSoldierAlien].GO.transform.position.z);
                                                            }
                                                            // A 15-tick pause precedes the replay in the branch
                                                            // above.
                                                            soldierAlienPause = 15;
                                                            break;
                                                        }
                                                    }
                                                    // Trailing data depends on the action. Fire gives
                                                    // one lastRicochet point in hundredths, copied to
                                                    // every round, and throw gives a count in kolFire.
                                                    // 13 gives the ground index soldierSetArm used by
                                                    // the pickup replay, and 17 adds a smoke in the
                                                    // first free of the 16 slots.
                                                    switch (messageOpt) {//0-fire1, 1-fire2, 2-throw
                                                        case 0: case 1:// 0 - fire 1, 1 - fire 2
                                                            bullet[0].lastRicochet.x = socketGet.getShort() / 100f;
                                                            bullet[0].lastRicochet.y = socketGet.getShort() / 100f;
                                                            bullet[0].lastRicochet.z = socketGet.getShort() / 100f;
                                                            for (i = 1; i < kolFire; i++) {
                                                                bullet[i].lastRicochet.x = bullet[0].lastRicochet.x;
                                                                bullet[i].lastRicochet.y = bullet[0].lastRicochet.y;
                                                                bullet[i].lastRicochet.z = bullet[0].lastRicochet.z;
                                                            }
                                                            // Multi-round fire uses a timeFire interval of 6
                                                            // when nomArm is above 0 and 20 when it is 0, while
                                                            // a single round uses 0.
                                                            if (kolFire > 1) {
                                                                if (nomArm > 0) {
                                                                    timeFire = 6;
                                                                } else {
                                                                    timeFire = 20;
                                                                }
                                                            } else {
                                                                timeFire = 0;
                                                            }
                                                            break;
                                                        case 2://throw
                                                            kolFire = socketGet.getByte();
                                                            break;
                                                        case 13:
                                                            soldierSetArm = socketGet.getUShort();
                                                            break;
                                                        case 17://Set smoke
                                                            for (i = 0; i < 16; i++) {
                                                                if (smoke[i].time == 0) {
                                                                    addSmoke(i);
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                    }

                                                    // timeAsk 0.5 makes the waiting branch poll for the
                                                    // next action half a second later.
                                                    timeAsk = 0.5f;
                                                    break;

                                                case 10:
                                                    // Battle control: 1 starts a step, 2 ends the battle
                                                    // with results, and 3 ends it by timeout.
                                                    switch (socketGet.getByte()) {
                                                        case 1://Запуск боя
                                                            Debug.Log("0/10/1");
                                                            // A step start is ignored outside human-battle
                                                            // states.
                                                            if ((state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) == 0) break;
                                                            timeStep = 100f;
                                                            // stepInBattle comes from the reply. In battles
                                                            // between two human bases (TURN_HUMAN_BATTLE or
                                                            // TURN_ALIEN_BATTLE) it is inverted, so 1 becomes 0
                                                            // and 0 becomes 1.
                                                            stepInBattle = socketGet.getByte();
                                                            if ((state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) != 0) stepInBattle = (byte)(1 - stepInBattle);
                                                            Debug.Log("stepInBattle " + stepInBattle);
                                                            // n records follow, each with the soldier id before
                                                            // the base id, the reverse of the action record.
                                                            // Each record carries new time and energy for the
                                                            // matching own soldier.
                                                            n = socketGet.getByte();
                                                            Debug.Log("k1 " + n);
                                                            for (i = 0; i < n; i++) {
                                                                y = socketGet.getUShort();
                                                                x = socketGet.getUInt();
                                                                for (j = 0; j < maxSoldierBase; j++) {
                                                                    if (x == soldierBattle[j].idBase && y == soldierBattle[j].idSoldier) {
                                                                        soldierBattle[j].time   = socketGet.getByte();
                                                                        soldierBattle[j].energy = socketGet.getByte();
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                            // If no soldier is selected, the first alive one is
                                                            // chosen.
                                                            if (nomSoldier < 0) {//Переход к следующему бойцу если он ещё не выбран или индикация first fighter
                                                                for (nomSoldier = 0; nomSoldier < maxSoldierBase; nomSoldier++) {//Ищем боеца
                                                                    if (soldierBattle[nomSoldier].health < soldierBattle[nomSoldier].healthMax) break;
                                                                }
                                                            }
//Renew soldier battle trace---------------
  if (trace2Old != null) Destroy(trace2Old);//For double trace put of destroy operator
  // The previous old trace is destroyed, and the current trace2[0] becomes the old trace, redrawn
  // with matBlueRay2 at full opacity. trace2[0] is emptied for the new step, so at most one
  // earlier trace stays visible.
  trace2Old = trace2[0];
  trace2[0] = null;
  if (trace2Old != null) {
    trace2Old.GetComponent<MeshRenderer>().material = matBlueRay2;
    matBlueRay2.SetFloat("_Opacity", 1f);
  }
                                                            // Smoke ages by one per step. When the low five bits
                                                            // of time reach zero, the smoke ends through its
                                                            // SmokeEvent and the slot is freed. Example: time 35
                                                            // becomes 34, 33 and then 32 on the third step,
                                                            // whose low bits are 0, so it ends.
                                                            for (i = 0; i < 16; i++) {
                                                                if (smoke[i].time != 0) {
                                                                    smoke[i].time -= 1;
                                                                    if ((smoke[i].time & 31) == 0) {
                                                                        smoke[i].GO.GetComponent<SmokeEvent>().end();
                                                                        smoke[i].time = 0;
                                                                    }
                                                                }
                                                            }
//=====================
                                                            showMenuInBattle();

//for setProg() function
                                                            soldierBattle[nomSoldier].nMObstacle.enabled = false;
                                                            // The selected soldier is prepared for its step. Its
                                                            // obstacle is off so it can walk, and the ring
                                                            // marker sits under it at height 0.03. Then
                                                            // setGround, the camera move and setArm follow, and
                                                            // timeAsk 0 stops polling before setStep applies the
                                                            // step.
                                                            setObstacle((soldierBattle[nomSoldier].shield & 0x3f) < BASE_ROBOT_1);
                                                            rings.transform.position = new Vector3(soldierBattle[nomSoldier].GO.transform.position.x, 0.03f, soldierBattle[nomSoldier].GO.transform.position.z);
                                                            rings.SetActive(true);
                                                            setGround(soldierBattle[nomSoldier]);
                                                            camMain.transform.position = new Vector3(camMainBattleX + soldierBattle[nomSoldier].GO.transform.position.x, camMainBattleY, camMainBattleZ + soldierBattle[nomSoldier].GO.transform.position.z);
                                                            setArm(soldierBattle[nomSoldier]);
//End of setProg()
                                                            timeAsk = 0f;
                                                            setStep(stepInBattle);
                                                            break;
                                                        case 2://Окончание боя
                                                            Debug.Log("0/10/2");
                                                            // Battle end: the header text is chosen by the
                                                            // result byte, then ten rows follow, each a count
                                                            // byte and a rating short. The rating is read even
                                                            // for hidden rows so the later fields stay in
                                                            // sequence, and n5 sums the ratings of the shown
                                                            // rows. Example: two shown rows rated 50 and -20
                                                            // give a total of 30.
                                                            resultHeader.text = resultText[socketGet.getByte()];
                                                            n5 = 0;
                                                            for (i = 0; i < 10; i++) {
                                                                n2 = socketGet.getByte();
                                                                Debug.Log("k1[" + i + "] " + n2);
                                                                if (n2 > 0) {
                                                                    resultCount[i].text = string.Empty + n2;
                                                                    n2 = socketGet.getShort();
                                                                    n5 += n2;
                                                                    resultRating[i].text = string.Empty + n2;
                                                                    resultItem[i].SetActive(true);
                                                                } else {
                                                                    socketGet.getShort();
                                                                    resultItem[i].SetActive(false);
                                                                }
                                                            }
                                                            // The loop leaves i at 10, so the total goes into
                                                            // resultRating[10] and i becomes 11. That row
                                                            // belongs to the final byte, which hides it (0) or
                                                            // shows one of five texts.
                                                            resultRating[i++].text = string.Empty + n5;
                                                            switch (socketGet.getByte()) {
                                                                case 0:
                                                                    resultItem[i].SetActive(false);
                                                                    break;
                                                                case 1:
                                                                    resultItem[i].GetComponent<Text>().text = constString[52];
                                                                    resultItem[i].SetActive(true);
                                                                    break;
                                                                case 2:
                                                                    resultItem[i].GetComponent<Text>().text = constString[53];
                                                                    resultItem[i].SetActive(true);
                                                                    break;
                                                                case 3:
                                                                    resultItem[i].GetComponent<Text>().text = constString[54];
                                                                    resultItem[i].SetActive(true);
                                                                    break;
                                                                case 4:
                                                                    resultItem[i].GetComponent<Text>().text = constString[121];
                                                                    resultItem[i].SetActive(true);
                                                                    break;
                                                                case 5:
                                                                    resultItem[i].GetComponent<Text>().text = constString[125];
                                                                    resultItem[i].SetActive(true);
                                                                    break;
                                                            }
                                                            // The battle view is taken down (rings, camera menu,
                                                            // battle menu, and the field through dropPole)
                                                            // before the result menu shows. state 0 leaves
                                                            // battle mode, which closes all three battle
                                                            // branches.
                                                            rings.SetActive(false);
                                                            hiddenMenuCam();
                                                            hiddenMenuInBattle();
                                                            dropPole();
                                                            showMenuResult();

                                                            timeAsk = 0f;
                                                            state   = 0;
                                                            break;
                                                        case 3://Окончание боя - тайм-аут
                                                            Debug.Log("0/10/3");
                                                            // A timeout is shown as a defeat: row 7 counts one
                                                            // with a -300 rating, and row 10 shows -300 as the
                                                            // total. The full state is then requested.
                                                            resultHeader.text = resultText[1];//Defeat

                                                            for (i = 0; i < 10; i++) {
                                                                resultItem[i].SetActive(false);
                                                            }
                                                            resultCount[7 ].text = "1";
                                                            resultRating[7 ].text = "-300";
                                                            resultRating[10].text = "-300";
                                                            resultItem[7 ].SetActive(true);
                                                            resultItem[10].SetActive(true);
                                                            showMenuResult();

                                                            timeAsk = 0f;
                                                            sendGetAll();

                                                            break;
                                                    }
                                                    break;
                                            }
                                            saveMessage();//For message.txt
                                        } else if ((state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) != 0 && stepInBattle == 0) {//in battle... and step connect
                                            // A type-0 reply without a message, while waiting for
                                            // the opponent, sets a 5-second poll.
                                            timeAsk = 5f;//Для waite of mysteriant
                                        }
                                        break;
                                    case 1://New client come
                                        idClient = socketGet.getUInt();
                                        // A new client gets its id, and the 16 bytes at buffer
                                        // offset 32 are copied into passClient before both are
                                        // saved.
                                        Buffer.BlockCopy(socketGet.buf, 32, passClient, 0, 16);
                                        saveAll();//Memorize user
                                        saveAll();//and sec for not full file!
                                        showBaseNameForm(false);
                                        break;
                                    case 2://Go to 3d map
                                        // Variant 0 or 1 requests the full state and switches to
                                        // the main menu, and other variants show the bases menu
                                        // for the current base.
                                        if (f21 < 2) {//When Login or Level go up
                                            sendGetAll();
                                            stateMenu = 1;
                                        } else {
                                            menuBasesNameBaseText.text = bases[nomBase].name;
                                            showMenuBases();
                                        }
                                        break;
                                    case 3://Construction get
                                        // Construction reply. Variant 255 means the request was
                                        // not confirmed, so the full state is reloaded and the
                                        // view returns to the 3D map (stateMenu 2). Otherwise
                                        // funds come first, then, if flagged, one base's
                                        // buildings.
                                        if (f21 != 255) {//No confirmation
                                            funds = socketGet.getInt();
                                            if (socketGet.getByte() == 1) {//information received
                                                x = socketGet.getUInt();
                                                for (i = 0; i < 4; i++) {
                                                    if (x == bases[i].idBase) break;
                                                }
                                                // A base id that is not among the four slots stops
                                                // the case and skips the menu refresh.
                                                if (i >= 4) break;
                                                bases[i].countBuildings = socketGet.getByte();
                                                bases[i].fNotReady = false;
                                                for (j = 0; j < bases[i].countBuildings; j++) {
                                                    bases[i].buildings[j].ready = socketGet.getUInt();
                                                    bases[i].buildings[j].posX = socketGet.getShort();

                                                    bases[i].buildings[j].posZ = socketGet.getShort();
                                                    bases[i].buildings[j].posRY = socketGet.getByte();
                                                    bases[i].buildings[j].tip = socketGet.getByte();
                                                    // Any building with a nonzero ready value marks the
                                                    // base as having unfinished work through fNotReady.
                                                    if (bases[i].buildings[j].ready != 0) bases[i].fNotReady = true;
                                                }
                                                // buildings2 is a second, position-only list with
                                                // its own 16-bit count.
                                                bases[i].countBuildings2 = socketGet.getUShort();
                                                for (j = 0; j < bases[i].countBuildings2; j++) {
                                                    bases[i].buildings2[j].posX = socketGet.getShort();
                                                    bases[i].buildings2[j].posZ = socketGet.getShort();
                                                    bases[i].buildings2[j].tip = socketGet.getByte();//> 100
                                                }
                                                // Room counts are present only in variant 254.
                                                if (f21 == 254) {
                                                    bases[i].countLivings = socketGet.getByte();
                                                    bases[i].countDinings = socketGet.getByte();
                                                    bases[i].countHospitals = socketGet.getByte();
                                                    bases[i].countShowers = socketGet.getByte();
                                                    bases[i].countLaboratories = socketGet.getByte();
                                                    bases[i].countStores = socketGet.getByte();
                                                    bases[i].countWorks = socketGet.getByte();
                                                }
                                                bases[i].countHelipads = socketGet.getByte();
                                                // tipBuildObject 255 clears the object being placed
                                                // before the build menu is shown.
                                                tipBuildObject = 255;
                                            }
                                            showMenuBuild();
                                            drawBasesIcon();
                                        } else {//Case not confirmation 
                                            sendGetAll();
                                            hiddenMenuBuild();
                                            hiddenMenuCam();
                                            stateMenu = 2;//3Dmap
                                        }

                                        break;
                                    case 4:
                                        excep = 9;
                                        // Full state: state is read first. Variant 0 carries the
                                        // account, bases and soldiers, while variants 1 and 2
                                        // carry the battle field.
                                        state = socketGet.getByte();
                                        if (f21 == 0) {
                                            // The level mask gives the rank index by bit length,
                                            // as in the search messages. If a rank text is already
                                            // shown and changes, a promotion or demotion message
                                            // is chosen by comparing the new mask with the old
                                            // level. Example: level 0x0003 (rank 2) rising to
                                            // 0x0007 (rank 3) uses constString[156].
                                            level1 = socketGet.getUShort();
                                            level2 = level1;
                                            zvanie = 0;
                                            while (level2 != 0) {
                                                zvanie++;
                                                level2 >>= 1;
                                            }
                                            if (menuMainLevelText.text != string.Empty && menuMainLevelText.text != rankText[zvanie]) {
                                                if (level1 > level) {
                                                    showMessage(constString[156] + rankText[zvanie], 0, 0);
                                                } else {
                                                    showMessage(constString[157] + rankText[zvanie], 0, 0);
                                                }
                                            }
                                            level = level1;
                                            menuMainLevelText.text = rankText[zvanie];
                                            funds = socketGet.getInt();
                                            sponsorSum = socketGet.getInt();
                                            sponsorCount = socketGet.getShort();
//----- all get
                                            for (i = 0; i < 4; i++) {
                                                // Each of the four helicopter records sets the base
                                                // id for one slot, and bases[i] is replaced by a
                                                // fresh Base carrying that id. The base records
                                                // below then fill the slot with the matching id.
                                                helicopters[i].idBase = socketGet.getUInt();
                                                for (j = 0; j < 3; j++) {
                                                    helicopters[i].tip[j] = socketGet.getUShort();
                                                }
                                                bases[i] = new Base();
                                                bases[i].idBase = helicopters[i].idBase;
                                            }
                                            for (i = 0; i < 64; i++) {
                                                // 64 technology bytes follow, and the research
                                                // messages later test single bits of these as
                                                // per-level flags.
                                                technology[i] = socketGet.getByte();
                                            }
                                            kolBase = socketGet.getByte();
                                            // No bases means a new client, so the name form is
                                            // shown and decoding stops here.
                                            if (kolBase == 0) {//New client
                                                hiddenLoading();
                                                showBaseNameForm(false);
                                                break;
                                            }
                                            for (i = 0; i < kolBase; i++) {
                                                // Each base record finds its slot by id. The record
                                                // then fills type, name, staff counts, buildings,
                                                // room counts, store, research (dCount reset to 0),
                                                // production and the hidden flag, in that order.
                                                x = socketGet.getUInt();//idBase
                                                for (j = 0; j < 4; j++) {
                                                    if (x == bases[j].idBase) break;
                                                }
                                                bases[j].idBase = x;
                                                bases[j].tip    = socketGet.getByte();
                                                bases[j].name   = socketGet.getString();
                                                bases[j].countSoldiers     = socketGet.getByte();
                                                bases[j].countScientists   = socketGet.getByte();
                                                bases[j].countTechnicians  = socketGet.getByte();
                                                bases[j].countBuildings = socketGet.getByte();
                                                bases[j].fNotReady      = false;
//---------
                                                for (n = 0; n < bases[j].countBuildings; n++) {
                                                    bases[j].buildings[n].ready = socketGet.getUInt();
                                                    bases[j].buildings[n].posX = socketGet.getShort();
                                                    bases[j].buildings[n].posZ = socketGet.getShort();
                                                    bases[j].buildings[n].posRY = socketGet.getByte();
                                                    bases[j].buildings[n].tip = socketGet.getByte();
                                                    if (bases[j].buildings[n].ready != 0) bases[j].fNotReady = true;
                                                }
                                                bases[j].countBuildings2 = socketGet.getUShort();
                                                for (n = 0; n < bases[j].countBuildings2; n++) {
                                                    bases[j].buildings2[n].posX = socketGet.getShort();
                                                    bases[j].buildings2[n].posZ = socketGet.getShort();
                                                    bases[j].buildings2[n].tip = socketGet.getByte();
                                                }
                                                bases[j].countLivings     = socketGet.getByte();
                                                bases[j].countDinings     = socketGet.getByte();
                                                bases[j].countHospitals   = socketGet.getByte();
                                                bases[j].countShowers     = socketGet.getByte();
                                                bases[j].countLaboratories= socketGet.getByte();
                                                bases[j].countStores      = socketGet.getByte();
                                                bases[j].countWorks       = socketGet.getByte();
                                                bases[j].countHelipads    = socketGet.getByte();
//---------
                                                bases[j].countStore            = socketGet.getByte();
                                                for (n = 0; n < bases[j].countStore; n++) {
                                                    bases[j].store[n].arm      = socketGet.getUShort();
                                                    bases[j].store[n].count    = socketGet.getUShort();
                                                }
//---------
                                                bases[j].countResearch         = socketGet.getByte();
                                                for (n = 0; n < bases[j].countResearch; n++) {
                                                    bases[j].research[n].ready = socketGet.getUInt();
                                                    bases[j].research[n].count = socketGet.getByte();
                                                    bases[j].research[n].tip   = socketGet.getByte();
                                                    bases[j].research[n].dCount = 0;//!!!
                                                }
//---------
                                                bases[j].countProduct          = socketGet.getByte();
                                                for (n = 0; n < bases[j].countProduct; n++) {
                                                    bases[j].product[n].ready  = socketGet.getUInt();
                                                    bases[j].product[n].count  = socketGet.getByte();
                                                    bases[j].product[n].tip    = socketGet.getByte();
                                                }
                                                bases[j].fHidden           = socketGet.getUInt();
                                            }
                                            // The soldier list fills soldiers from slot 0. Every
                                            // slot past the count gets ids 0, which is how the
                                            // decoder recognises a free slot, and orderSoldiers
                                            // receives the filled count.
                                            i = socketGet.getByte();
                                            for (j = 0; j < i; j++) {
                                                soldiers[j].idSoldier      = socketGet.getUShort();
                                                soldiers[j].idBase         = socketGet.getUInt();
                                                soldiers[j].ready          = socketGet.getUInt();
                                                soldiers[j].nomerHelicopter= socketGet.getByte();
                                                soldiers[j].timeMax        = socketGet.getByte();
                                                soldiers[j].energyMax      = socketGet.getByte();
                                                soldiers[j].healthMax      = socketGet.getByte();
                                                soldiers[j].shield         = socketGet.getByte();
                                                for (k = 0; k < 12; k++) {
                                                    soldiers[j].arm[k]     = socketGet.getUShort();
                                                }
                                            }
                                            for (; j < maxSoldiers; j++) {//Destroind personae
                                                soldiers[j].idSoldier      = 0;
                                                soldiers[j].idBase         = 0;
                                            }
                                            orderSoldiers(soldiers, i);
                                            fRescue = socketGet.getByte() != 0;
//---------
                                            if (bases[nomBase].idBase == 0 || nomBase >= 4) {//Not selected and not empty
                                                // If the selected base slot is empty or its index is
                                                // 4 or more, the first slot holding a base is
                                                // selected.
                                                for (nomBase = 0; nomBase < 4; nomBase++) {
                                                    if (bases[nomBase].idBase > 0) break;
                                                }
                                            }
//Доработка из-за 4
                                            for (i = 0; i < 4; i++) {
//Direct to BUILD menu
                                                if (bases[i].idBase > 0) {
                                                    // A base with no building of tip 0 sends the player
                                                    // straight to the build menu with tipBuildObject 0
                                                    // to place that building. The outer loop stops at
                                                    // the first such base.
                                                    for (j = 0; j < bases[i].countBuildings; j++) {
                                                        if (bases[i].buildings[j].tip == 0) break;//Center building
                                                    }
                                                    if (j >= bases[i].countBuildings) {
                                                        nomBase = (byte)i;
                                                        hiddenAllMenu();
                                                        showMenuBuild();
                                                        tipBuildObject = 0;
                                                        showBuildObject();
                                                        hiddenLoading();
                                                        break;
                                                    }
                                                }
                                            }
//Return after attack, rack
                                            if (state != 0) {
                                                // A battle state below 128 requests the full state
                                                // again, while 128 and above reopens the search menu
                                                // with a 5-second poll. With no battle, the menu
                                                // matching stateMenu is restored.
                                                if (state < 128) {
                                                    sendGetAll();
                                                } else {
                                                    hiddenLoading();
                                                    showMenuSearch();//Поиск
                                                    timeAsk = 5f;
                                                }
                                            } else if (stateMenu == 2) {
                                                showMenuBases();
                                            } else if (stateMenu == 1) {
                                                hiddenLoading();
                                                showMenuMain();
                                            }
                                            // The hide button's text follows the selected base's
                                            // fHidden, and a nonzero value offers Show.
                                            if (bases[nomBase].fHidden != 0) {
                                                menuBasesButtonHiddenText.text = constString[55];//Show
                                            } else {
                                                menuBasesButtonHiddenText.text = constString[56];//Hide
                                            }

                                            drawBasesIcon();

                                            Debug.Log("4/0  state " + state + "  stateMenu " + stateMenu + "  nomBase " + nomBase + "  bases[nomBase].fHidden " + bases[nomBase].fHidden);
//Clear variable------
                                            stateMenu0 = 0;
                                        } else {//f21 == 1 - From failed battle or 2 - struck rock
                                            // Battle load: for a battle state, the battle base is
                                            // stored in slot 4, past the four player slots,
                                            // together with its step, timer, type and building
                                            // lists. stepInBattle is inverted in battles between
                                            // two human bases, as in the step messages.
                                            excep = 10;
                                            if (state != 0) {//В случае неизвестного state не заходим в бой, но state не сбрасывается!
                                                excep = 11;
                                                hiddenLoading();//Загрузку спрячем потом, т.к. состояние потери интернета
                                                stateMenu = 0;
                                                switch (state) {
                                                    case TURN_ALIEN: case WIN_STEP: case TURN_HUMAN: case TURN_HUMAN_BATTLE: case TURN_NEUTRAL: case TURN_ALIEN_BATTLE://Приём нового или текущего боя
                                                        nomBase = 4;
                                                        bases[nomBase].idBase = socketGet.getUInt();
                                                        stepInBattle = socketGet.getByte();
                                                        if ((state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) != 0) stepInBattle = (byte)(1 - stepInBattle);//Пасхалочка для ожидателей и наблюдателей
                                                        timeStep = socketGet.getInt();
                                                        Debug.Log("timeStep " + timeStep);
                                                        menuTimeText.text = string.Empty + (int)Math.Round(timeStep);

                                                        bases[nomBase].tip = socketGet.getByte();

                                                        bases[nomBase].countBuildings = socketGet.getByte();
                                                        for (j = 0; j < bases[nomBase].countBuildings; j++) {
                                                            bases[nomBase].buildings[j].ready = socketGet.getUInt();
                                                            bases[nomBase].buildings[j].posX = socketGet.getShort();
                                                            bases[nomBase].buildings[j].posZ = socketGet.getShort();
                                                            bases[nomBase].buildings[j].posRY = socketGet.getByte();
                                                            bases[nomBase].buildings[j].tip = socketGet.getByte();
                                                        }
                                                        bases[nomBase].countBuildings2 = socketGet.getUShort();
                                                        for (j = 0; j < bases[nomBase].countBuildings2; j++) {
                                                            bases[nomBase].buildings2[j].posX = socketGet.getShort();
                                                            bases[nomBase].buildings2[j].posZ = socketGet.getShort();
                                                            bases[nomBase].buildings2[j].tip = socketGet.getByte();
                                                        }
                                                        break;
                                                }
                                                Debug.Log("state " + state + "  nomBase " + nomBase + "  bases[nomBase].tip " + bases[nomBase].tip);
                                                excep = 12;

                                                // The old field is dropped and a new one is built
                                                // for base 4.
                                                dropPole();
                                                createPole(0, nomBase);

//Объекты MarsGround на карте погонным метражом
  groundPole = new GameObject();
  // A new ground GameObject under pole holds the ground items added next.
  groundPole.transform.SetParent(pole.transform, false);
  groundPole.name = "ground";

                                                // countGround ground items and countSmoke smokes
                                                // follow, each decoded by its add function from slot
                                                // 0.
                                                countGround = socketGet.getUShort();
                                                for (i = 0; i < countGround; i++) {
                                                    addGround(i, false);
                                                }
                                                countSmoke = socketGet.getUShort();
                                                for (i = 0; i < countSmoke; i++) {
                                                    addSmoke(i);
                                                }
                                                excep = 13;
//----- soldierBattle
                                                n = socketGet.getByte();
                                                // n human soldiers fill soldierBattle from slot 0
                                                // with position, maxima, current values, shield and
                                                // twelve arm slots. The remaining slots get ids 0,
                                                // and orderSoldiers receives the count.
                                                for (i = 0; i < n; i++) {
                                                    soldierBattle[i].idSoldier = socketGet.getUShort();
                                                    soldierBattle[i].idBase    = socketGet.getUInt();
                                                    soldierBattle[i].posX      = socketGet.getShort();
                                                    soldierBattle[i].posZ      = socketGet.getShort();
                                                    soldierBattle[i].posRY     = socketGet.getShort();
                                                    soldierBattle[i].timeMax   = socketGet.getByte();
                                                    soldierBattle[i].time      = socketGet.getByte();
                                                    soldierBattle[i].energyMax = socketGet.getByte();
                                                    soldierBattle[i].energy    = socketGet.getByte();
                                                    soldierBattle[i].healthMax = socketGet.getByte();
                                                    soldierBattle[i].health    = socketGet.getByte();
                                                    soldierBattle[i].shield    = socketGet.getByte();
                                                    for (j = 0; j < 12; j++) {
                                                        soldierBattle[i].arm[j]= socketGet.getUShort();
                                                    }
//Временно для передвижения
                                                    soldierBattle[i].fMove     = false;
                                                }
                                                for (; i < maxSoldierBase; i++) {//Удаление лишних
                                                    soldierBattle[i].idSoldier = 0;
                                                    soldierBattle[i].idBase    = 0;
                                                }
                                                orderSoldiers(soldierBattle, n);
//----- soldierAlien
                                                n = socketGet.getByte();
                                                // Opposing units share one list. A record with
                                                // healthMax above 10 stays in soldierAlien slot i;
                                                // otherwise it is copied to soldierNeutral slot k
                                                // with empty arms, and slot i is overwritten by the
                                                // next record. Example: healthMax 20, 8, 20, 6, 20
                                                // gives aliens 0 to 2 and neutrals 0 and 1.
                                                i = 0; k = 0;
                                                while (i + k < n) {
                                                    soldierAlien[i].idSoldier = socketGet.getUShort();
                                                    soldierAlien[i].idBase    = socketGet.getUInt();
                                                    soldierAlien[i].posX      = socketGet.getShort();
                                                    soldierAlien[i].posZ      = socketGet.getShort();
                                                    soldierAlien[i].posRY     = socketGet.getShort();
                                                    soldierAlien[i].timeMax   = socketGet.getByte();
                                                    soldierAlien[i].time      = socketGet.getByte();
                                                    soldierAlien[i].energyMax = socketGet.getByte();
                                                    soldierAlien[i].energy    = socketGet.getByte();
                                                    soldierAlien[i].healthMax = socketGet.getByte();
                                                    soldierAlien[i].health    = socketGet.getByte();
                                                    soldierAlien[i].shield    = socketGet.getByte();
                                                    for (j = 0; j < 12; j++) {
                                                        soldierAlien[i].arm[j]= socketGet.getUShort();
                                                    }
//Временно для передвижения
                                                    soldierAlien[i].fMove     = false;
//Проверка на нейтрализ.
                                                    if (soldierAlien[i].healthMax > 10) {//Alien
                                                        i++;
                                                    } else {//neutral
                                                        soldierNeutral[k].idSoldier = soldierAlien[i].idSoldier;
                                                        soldierNeutral[k].idBase    = soldierAlien[i].idBase;
                                                        soldierNeutral[k].posX      = soldierAlien[i].posX;
                                                        soldierNeutral[k].posZ      = soldierAlien[i].posZ;
                                                        soldierNeutral[k].posRY     = soldierAlien[i].posRY;
                                                        soldierNeutral[k].timeMax   = soldierAlien[i].timeMax;
                                                        soldierNeutral[k].time      = soldierAlien[i].time;
                                                        soldierNeutral[k].energyMax = soldierAlien[i].energyMax;
                                                        soldierNeutral[k].energy    = soldierAlien[i].energy;
                                                        soldierNeutral[k].healthMax = soldierAlien[i].healthMax;
                                                        soldierNeutral[k].health    = soldierAlien[i].health;
                                                        soldierNeutral[k].shield    = soldierAlien[i].shield;
                                                        for (j = 0; j < 12; j++) {
                                                            soldierNeutral[k].arm[j]= 0;
                                                        }
//Временно для передвижения
                                                        soldierNeutral[k].fMove     = false;
                                                        k++;
                                                    }
                                                }
                                                // Unused alien and neutral slots get ids 0, so the
                                                // turn loops stop there.
                                                for (; i < maxSoldierBase; i++) {//Удаление лишних
                                                    soldierAlien[i].idSoldier = 0;
                                                    soldierAlien[i].idBase    = 0;
                                                }
                                                for (; k < 20; k++) {
                                                    soldierNeutral[k].idSoldier = 0;
                                                    soldierNeutral[k].idBase    = 0;
                                                }

                                                // isSetBattle makes later ticks run setBattle and
                                                // return early until it reports completion.
                                                // Meanwhile the camera is parked at (0, -1, 0).
                                                setStep(stepInBattle);
                                                isSetBattle = true;//start correctly setProgress

                                                camMain.transform.position = new Vector3(0, -1, 0);//To back 2d!
                                            }
                                        }
                                        Debug.Log("stateMenu " + stateMenu + "  stepInBattle " + stepInBattle);
                                        excep = 100;
                                        break;
                                    case 6://selected one soldier or all
                                        // Variant 0 adds newly hired soldiers. The number added is
                                        // the base's new soldier count minus its old one, read
                                        // after funds, helicopters, staff counts and the store.
                                        if (f21 == 0) {//Info about soldier
                                            if (socketGet.getByte() == 1) {//information received
                                                funds = socketGet.getInt();
                                                for (i = 0; i < 4; i++) {
                                                    helicopters[i].idBase = socketGet.getUInt();
                                                    for (j = 0; j < 3; j++) {
                                                        helicopters[i].tip[j] = socketGet.getUShort();
                                                    }
                                                }
                                                x = socketGet.getUInt();
                                                for (i = 0; i < 4; i++) {
                                                    if (x == bases[i].idBase) break;
                                                }

                                                j = bases[i].countSoldiers;
                                                bases[i].countSoldiers    = socketGet.getByte();
                                                n = bases[i].countSoldiers - j;
                                                bases[i].countScientists  = socketGet.getByte();
                                                bases[i].countTechnicians = socketGet.getByte();

                                                bases[i].countStore            = socketGet.getByte();
                                                for (j = 0; j < bases[i].countStore; j++) {
                                                    bases[i].store[j].arm      = socketGet.getUShort();
                                                    bases[i].store[j].count    = socketGet.getUShort();
                                                }
//Подгрузка солдат не до конца
                                                j = 0;
                                                // Each new soldier goes into the next slot whose ids
                                                // are both 0, scanning on from the last one placed.
                                                // Example: one new soldier with slots 0 to 4 filled
                                                // and slot 5 free goes into slot 5, and 6 is passed
                                                // to orderSoldiers.
                                                for (i = 0; i < n; i++) {
                                                    for (; j < maxSoldiers; j++) {
                                                        if (soldiers[j].idSoldier == 0 && soldiers[j].idBase == 0) {
                                                            soldiers[j].idSoldier      = socketGet.getUShort();
                                                            soldiers[j].idBase         = socketGet.getUInt();
                                                            soldiers[j].ready          = socketGet.getUInt();
                                                            soldiers[j].nomerHelicopter= socketGet.getByte();
                                                            soldiers[j].timeMax        = socketGet.getByte();
                                                            soldiers[j].energyMax      = socketGet.getByte();
                                                            soldiers[j].healthMax      = socketGet.getByte();
                                                            soldiers[j].shield         = socketGet.getByte();
                                                            for (k = 0; k < 12; k++) {
                                                                soldiers[j].arm[k]     = socketGet.getUShort();
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                orderSoldiers(soldiers, j+1);
                                            }
                                        } else {//All soldiers
                                            // Other variants replace the whole soldier list and
                                            // clear the slots past the count, as in the full
                                            // state.
                                            funds = socketGet.getInt();
                                            for (i = 0; i < 4; i++) {
                                                helicopters[i].idBase = socketGet.getUInt();
                                                for (j = 0; j < 3; j++) {
                                                    helicopters[i].tip[j] = socketGet.getUShort();
                                                }
                                            }
                                            x = socketGet.getUInt();
                                            for (i = 0; i < 4; i++) {
                                                if (x == bases[i].idBase) break;
                                            }
                                            bases[i].countSoldiers    = socketGet.getByte();
                                            bases[i].countScientists  = socketGet.getByte();
                                            bases[i].countTechnicians = socketGet.getByte();
                                            bases[i].countStore            = socketGet.getByte();
                                            for (j = 0; j < bases[i].countStore; j++) {
                                                bases[i].store[j].arm      = socketGet.getUShort();
                                                bases[i].store[j].count    = socketGet.getUShort();
                                            }
//Подгрузка солдат не до конца
                                            n = socketGet.getByte();
                                            for (j = 0; j < n; j++) {
                                                soldiers[j].idSoldier      = socketGet.getUShort();
                                                soldiers[j].idBase         = socketGet.getUInt();
                                                soldiers[j].ready          = socketGet.getUInt();
                                                soldiers[j].nomerHelicopter= socketGet.getByte();
                                                soldiers[j].timeMax        = socketGet.getByte();
                                                soldiers[j].energyMax      = socketGet.getByte();
                                                soldiers[j].healthMax      = socketGet.getByte();
                                                soldiers[j].shield         = socketGet.getByte();
                                                for (k = 0; k < 12; k++) {
                                                    soldiers[j].arm[k]     = socketGet.getUShort();
                                                }
                                            }
                                            for (; j < maxSoldiers; j++) {//Destroind personae
                                                soldiers[j].idSoldier      = 0;
                                                soldiers[j].idBase         = 0;
                                            }
                                            orderSoldiers(soldiers, n);
                                        }
                                        break;
                                    case 7://Changed one soldier's set or all store
                                        // Per-soldier change for a base found by id; an unknown
                                        // base ends the case. Variants: 0 and 1 carry the store
                                        // and arm slots, 2 the shield, 3 the helicopter seat, 4
                                        // the ready time, 5 a new soldier and 6 new arm slots. An
                                        // open soldier menu (15) or helicopter menu (22) is
                                        // rebuilt by hiding and showing it.
                                        x = socketGet.getUInt();
                                        for (i = 0; i < 4; i++) {
                                            if (x == bases[i].idBase) break;
                                        }
                                        if (i >= 4) break;
                                        switch (f21) {
                                            case 0://arm
                                            case 1://ammo
                                                bases[i].countStore            = socketGet.getByte();
                                                for (j = 0; j < bases[i].countStore; j++) {
                                                    bases[i].store[j].arm      = socketGet.getUShort();
                                                    bases[i].store[j].count    = socketGet.getUShort();
                                                }
//Подгрузка солдат не до конца
                                                y = socketGet.getUShort();
                                                // The soldier is found by idSoldier alone, and an
                                                // unknown id ends the case before its slots are
                                                // read.
                                                for (j = 0; j < maxSoldiers; j++) {//Find
                                                    if (y == soldiers[j].idSoldier) break;
                                                }
                                                if (j >= maxSoldiers) break;
                                                for (k = 0; k < 12; k++) {
                                                    soldiers[j].arm[k]     = socketGet.getUShort();
                                                }
                                                if (stateMenu == 15) {
                                                    hiddenMenuSoldier();
                                                    showMenuSoldier();
                                                }
                                                break;
                                            case 2://shield
                                                bases[i].countStore            = socketGet.getByte();
                                                for (j = 0; j < bases[i].countStore; j++) {
                                                    bases[i].store[j].arm      = socketGet.getUShort();
                                                    bases[i].store[j].count    = socketGet.getUShort();
                                                }
//Подгрузка солдат не до конца
                                                y = socketGet.getUShort();
                                                for (j = 0; j < maxSoldiers; j++) {//Find
                                                    if (y == soldiers[j].idSoldier) break;
                                                }
                                                if (j >= maxSoldiers) break;
                                                soldiers[j].shield         = socketGet.getByte();
                                                if (stateMenu == 15) {
                                                    hiddenMenuSoldier();
                                                    showMenuSoldier();
                                                }
                                                break;
                                            case 3://Helicopter
                                                y = socketGet.getUShort();
                                                for (j = 0; j < maxSoldiers; j++) {//Find
                                                    if (y == soldiers[j].idSoldier) break;
                                                }
                                                if (j >= maxSoldiers) break;
                                                soldiers[j].nomerHelicopter= socketGet.getByte();
                                                // Seat 100 for a soldier whose shield kind is above
                                                // BASE_ROBOT_1 frees that slot. A following byte of
                                                // 1 brings a refreshed store list first.
                                                if (soldiers[j].nomerHelicopter == 100 && (soldiers[j].shield & 63) > BASE_ROBOT_1) {
                                                    if (socketGet.getByte() == 1) {//Add to base
                                                        bases[i].countStore            = socketGet.getByte();
                                                        for (k = 0; k < bases[i].countStore; k++) {
                                                            bases[i].store[k].arm      = socketGet.getUShort();
                                                            bases[i].store[k].count    = socketGet.getUShort();
                                                        }
                                                    }
                                                    soldiers[j].idBase         = 0;
                                                    soldiers[j].idSoldier      = 0;
                                                }
                                                if (stateMenu == 22) {
                                                    hiddenMenuHelicopter();
                                                    showMenuHelicopter();
                                                }
                                                break;
                                            case 4://Ready time
                                                y = socketGet.getUShort();
                                                for (j = 0; j < maxSoldiers; j++) {//Find
                                                    if (y == soldiers[j].idSoldier) break;
                                                }
                                                if (j >= maxSoldiers) break;
                                                soldiers[j].ready          = socketGet.getUInt();
                                                // Setting a ready time also sets the seat to 100.
                                                // The menu shown next depends on oldStateMenu: 7
                                                // returns to the soldiers list and 22 to the
                                                // helicopter menu.
                                                soldiers[j].nomerHelicopter= 100;
                                                hiddenMenuSoldier();
//Bug fixed oder 2 links
                                                if (oldStateMenu == 7) {
                                                    showMenuSoldiers();
                                                } else if (oldStateMenu == 22) {
                                                    showMenuHelicopter();
                                                }
                                                break;
                                            case 5://Buy and recreate soldier!  And all store
                                                bases[i].countStore            = socketGet.getByte();
                                                for (j = 0; j < bases[i].countStore; j++) {
                                                    bases[i].store[j].arm      = socketGet.getUShort();
                                                    bases[i].store[j].count    = socketGet.getUShort();
                                                }

                                                // The new soldier takes the first free slot, and its
                                                // base id is the one read at the start of the case.
                                                // orderSoldiers receives the count up to and
                                                // including that slot.
                                                for (j = 0; j < maxSoldiers; j++) {//Find
                                                    if (soldiers[j].idSoldier == 0 && soldiers[j].idBase == 0) break;
                                                }
                                                soldiers[j].idSoldier      = socketGet.getUShort();
                                                soldiers[j].idBase         = x;
                                                soldiers[j].ready          = socketGet.getUInt();
                                                soldiers[j].nomerHelicopter= socketGet.getByte();
                                                soldiers[j].timeMax        = socketGet.getByte();
                                                soldiers[j].energyMax      = socketGet.getByte();
                                                soldiers[j].healthMax      = socketGet.getByte();
                                                soldiers[j].shield         = socketGet.getByte();
                                                for (k = 0; k < 12; k++) {
                                                    soldiers[j].arm[k]     = socketGet.getUShort();
                                                }

                                                orderSoldiers(soldiers, j+1);

                                                if (stateMenu == 22) {
                                                    hiddenMenuHelicopter();
                                                    showMenuHelicopter();
                                                }
                                                break;
                                            case 6://Recreate soldier!
                                                y = socketGet.getUShort();
                                                for (j = 0; j < maxSoldiers; j++) {//Find
                                                    if (y == soldiers[j].idSoldier) break;
                                                }
                                                if (j >= maxSoldiers) break;
                                                for (k = 0; k < 12; k++) {
                                                    soldiers[j].arm[k]     = socketGet.getUShort();
                                                }
                                                if (stateMenu == 15) {
                                                    hiddenMenuSoldier();
                                                    showMenuSoldier();
                                                }
                                                break;
                                        }
                                        break;
                                    case 8://in battle
                                        state = socketGet.getByte();
                                        Debug.Log("state " + state + "  f21 " + f21);
                                        switch (f21) {//processing after message
                                            case 1: case 2: case 16://from Ok! or after weaitng an answer of the battle end or of connecting
                                                // Variants 1, 2 and 16 report a victory when bit 64
                                                // of state is set, then reload the full state.
                                                if ((state & 64) != 0) showMessage(constString[58], 0, 0);//Ура, победа!
                                                sendGetAll();
                                                break;
                                            case 40: case 41: case 42: case 43: case 49: case 4:
                                                // After a search request, state decides the view. 4,
                                                // 6, 8 and 10 close the search and reload, 0 returns
                                                // to the main menu, and 2 closes the search and
                                                // reloads. Any other value keeps searching with a
                                                // 5-second poll, which the idle block resends as a
                                                // new-battle request when state is 128 or more.
                                                switch (state) {
                                                    case 4: case 6: case 8: case 10:
                                                        hiddenMenuSearch();
                                                        sendGetAll(); break;
                                                    default:
                                                        showMenuSearch();//Поиск
                                                        timeAsk = 5f; break;
                                                    case 0:
                                                        hiddenMenuSearch();
                                                        showMenuMain();//Назад
                                                        sendGetAll(); break;
                                                    case 2:
                                                        hiddenMenuSearch();
                                                        sendGetAll(); break;
                                                }
                                                break;
                                        }
                                        // Byte 22 equal to 3 means an opponent was found, and the
                                        // poll is cancelled.
                                        if (socketGet.buf[22] == 3) timeAsk = 0f;

                                        break;
                                    case 9://Result of a step in battle
                                        // Step result: the timer restarts at 100, and the acting
                                        // unit's record follows. It is matched first among own
                                        // soldiers and then among aliens, and its GameObject is
                                        // moved to the new pose at once.
                                        timeStep = 100f;
                                        menuTimeText.text = string.Empty + (int)Math.Round(timeStep);
                                        x = socketGet.getUInt();
                                        y = socketGet.getUShort();
                                        for (n2 = 0; n2 < maxSoldierBase; n2++) {
                                            if (x == soldierBattle[n2].idBase && y == soldierBattle[n2].idSoldier) {
                                                soldierBattle[n2].posX   = socketGet.getShort();
                                                soldierBattle[n2].posZ   = socketGet.getShort();
                                                soldierBattle[n2].posRY  = socketGet.getShort();
                                                soldierBattle[n2].GO.transform.position = new Vector3(soldierBattle[n2].posX / 100f, 0, soldierBattle[n2].posZ / 100f);
                                                soldierBattle[n2].GO.transform.rotation = Quaternion.identity;
                                                soldierBattle[n2].GO.transform.Rotate(0, soldierBattle[n2].posRY / 100f, 0);
                                                soldierBattle[n2].time   = socketGet.getByte();
                                                soldierBattle[n2].energy = socketGet.getByte();
                                                soldierBattle[n2].health = socketGet.getByte();
                                                for (j = 0; j < 12; j++) {
                                                    soldierBattle[n2].arm[j] = socketGet.getUShort();
                                                }
                                                break;
                                            }
                                        }
                                        if (n2 >= maxSoldierBase) {//Not own soldier
                                            for (n2 = 0; n2 < maxSoldierBase; n2++) {
                                                if (x == soldierAlien[n2].idBase && y == soldierAlien[n2].idSoldier) {
                                                    soldierAlien[n2].posX   = socketGet.getShort();
                                                    soldierAlien[n2].posZ   = socketGet.getShort();
                                                    soldierAlien[n2].posRY  = socketGet.getShort();
                                                    soldierAlien[n2].GO.transform.position = new Vector3(soldierAlien[n2].posX / 100f, 0, soldierAlien[n2].posZ / 100f);
                                                    soldierAlien[n2].GO.transform.rotation = Quaternion.identity;
                                                    soldierAlien[n2].GO.transform.Rotate(0, soldierAlien[n2].posRY / 100f, 0);
                                                    soldierAlien[n2].time   = socketGet.getByte();
                                                    soldierAlien[n2].energy = socketGet.getByte();
                                                    soldierAlien[n2].health = socketGet.getByte();
                                                    for (j = 0; j < 12; j++) {
                                                        soldierAlien[n2].arm[j] = socketGet.getUShort();
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                        switch (f21) {
                                            case 14: case 0: case 1://Hits
                                                // Hit variants list n wounded units, each looked up
                                                // in soldierBattle, then soldierAlien, then
                                                // soldierNeutral. A new health at or above healthMax
                                                // is a kill.
                                                n = socketGet.getByte();
                                                Debug.Log("k1(wounded) " + n);
                                                if (n > 0) {
                                                    for (i = 0; i < n; i++) {
                                                        x = socketGet.getUInt();
                                                        y = socketGet.getUShort();
                                                        for (n2 = 0; n2 < maxSoldierBase; n2++) {
                                                            if (x == soldierBattle[n2].idBase && y == soldierBattle[n2].idSoldier) {
                                                                soldierBattle[n2].health = socketGet.getByte();
                                                                Debug.Log("n2 " + n2 + "  soldierBattle[n2].health " + soldierBattle[n2].health + "  soldierBattle[n2].healthMax " + soldierBattle[n2].healthMax);
                                                                // A killed human soldier loses its arms. A non-robot
                                                                // (shield kind below BASE_ROBOT_1) loses its
                                                                // CapsuleCollider, gets setArm, plays the death
                                                                // sound and raises flag 1024 in stateMenu0, while a
                                                                // robot shows GOArmX[0] instead. The obstacle is
                                                                // turned on, and a killed selected soldier is
                                                                // deselected with nomSoldier -1 and its ring hidden.
                                                                if (soldierBattle[n2].health >= soldierBattle[n2].healthMax) {//Killed
                                                                    for (j = 0; j < 12; j++) {
                                                                        soldierBattle[n2].arm[j] = 0;
                                                                    }
                                                                    if ((soldierBattle[n2].shield & 63) < BASE_ROBOT_1) {
                                                                        Destroy(soldierBattle[n2].GO.GetComponent<CapsuleCollider>());
                                                                        setArm(soldierBattle[n2]);
                                                                        soldierBattle[n2].animator.speed = 1f;
                                                                        stateMenu0 |= 1024;
                                                                        audio1.PlayOneShot(clip[6], xVolume[6]*volume/10);
                                                                    } else {
                                                                        soldierBattle[n2].GOArmX[0].SetActive(true);
                                                                    }
                                                                    soldierBattle[n2].nMObstacle.enabled = true;
                                                                    if (n2 == nomSoldier) {
                                                                        nomSoldier = -1;
                                                                        rings.SetActive(false);
                                                                    }
                                                                }
                                                                break;
                                                            }
                                                        }
                                                        // A unit not found among own soldiers is looked up
                                                        // among aliens, and a dead alien also has its time
                                                        // zeroed.
                                                        if (n2 >= maxSoldierBase) {
                                                            for (n2 = 0; n2 < maxSoldierBase; n2++) {
                                                                if (x == soldierAlien[n2].idBase && y == soldierAlien[n2].idSoldier) {
                                                                    soldierAlien[n2].health = socketGet.getByte();
                                                                    Debug.Log("n2 " + n2 + "  soldierAlien[n2].health " + soldierAlien[n2].health + "  soldierAlien[n2].healthMax " + soldierAlien[n2].healthMax);
                                                                    if (soldierAlien[n2].health >= soldierAlien[n2].healthMax) {//Killed
                                                                        for (j = 0; j < 12; j++) {
                                                                            soldierAlien[n2].arm[j] = 0;
                                                                        }
                                                                        if ((soldierAlien[n2].shield & 63) < BASE_ROBOT_1) {
                                                                            Destroy(soldierAlien[n2].GO.GetComponent<CapsuleCollider>());
                                                                            setArm(soldierAlien[n2]);
                                                                            soldierAlien[n2].animator.speed = 1f;
                                                                            stateMenu0 |= 1024;
                                                                            audio1.PlayOneShot(clip[6], xVolume[6]*volume/10);
                                                                        } else {
                                                                            soldierAlien[n2].GOArmX[0].SetActive(true);
                                                                        }
                                                                        soldierAlien[n2].time = 0;
                                                                        soldierAlien[n2].nMObstacle.enabled = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                        if (n2 >= maxSoldierBase) {
                                                            // Neutrals are searched last, among their 20 slots.
                                                            for (n2 = 0; n2 < 20; n2++) {
                                                                if (x == soldierNeutral[n2].idBase && y == soldierNeutral[n2].idSoldier) {
                                                                    soldierNeutral[n2].health = socketGet.getByte();
                                                                    Debug.Log("n2 " + n2 + "  soldierNeutral[n2].health " + soldierNeutral[n2].health + "  soldierNeutral[n2].healthMax " + soldierNeutral[n2].healthMax);
                                                                    if (soldierNeutral[n2].health >= soldierNeutral[n2].healthMax) {//Killed
                                                                        Destroy(soldierNeutral[n2].GO.GetComponent<CapsuleCollider>());
                                                                        soldierNeutral[n2].animator.speed = 1f;
                                                                        stateMenu0 |= 1024;
                                                                        audio1.PlayOneShot(clip[6], xVolume[6]*volume/10);
                                                                        soldierNeutral[n2].time = 0;
                                                                        soldierNeutral[n2].nMObstacle.enabled = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // n ground items dropped by the hits are then
                                                    // appended from countGround onward, and the count
                                                    // grows by n.
                                                    n = socketGet.getByte();
                                                    Debug.Log("countGround " + countGround + "  k1 " + n);
                                                    for (i = 0; i < n; i++) {
                                                        addGround(countGround + i, true);
                                                    }
                                                    countGround += (ushort)n;
                                                }
                                                break;
                                            case 4:
                                                setArm(soldierBattle[nomSoldier]);
                                                setAnim(soldierBattle[nomSoldier], STOP);
                                                break;
                                            case 11://Soldier fell
                                                // Variant 11 uses the mover's ids read above. The
                                                // fall runs only when that unit is in soldierBattle
                                                // and dead, and its dropped ground items are read
                                                // inside that match.
                                                for (n2 = 0; n2 < maxSoldierBase; n2++) {
                                                    if (x == soldierBattle[n2].idBase && y == soldierBattle[n2].idSoldier && soldierBattle[n2].health >= soldierBattle[n2].healthMax) {
                                                        Destroy(soldierBattle[n2].GO.GetComponent<CapsuleCollider>());
                                                        soldierBattle[n2].nMAgent.enabled = false;
                                                        soldierBattle[n2].nMObstacle.enabled = true;
                                                        setArm(soldierBattle[n2]);
                                                        stateMenu0 |= 1024;
                                                        audio1.PlayOneShot(clip[6], xVolume[6]*volume/10);
                                                        soldierBattle[n2].animator.speed = 1f;
                                                        n = socketGet.getByte();
                                                        for (i = 0; i < n; i++) {
                                                            addGround(countGround + i, true);
                                                        }
                                                        countGround += (ushort)n;
                                                    }
                                                }
                                                break;
                                            case 12://Object dismantle
                                                // A value below 100 is a building index: both doors
                                                // are destroyed and bit 128 is set in its tip. 100
                                                // and above is a buildings2 index plus 100. Then the
                                                // raycast object is destroyed if its name equals the
                                                // value, the tip grows by 4, and proBuild[0, tip] is
                                                // placed at the stored position under the same
                                                // number. Example: 105 means buildings2[5], and tip
                                                // 2 becomes 6.
                                                nomDismantleObject = socketGet.getShort();
                                                if (nomDismantleObject >= 0) {
                                                    if (nomDismantleObject < 100) {//Doors of building
                                                        Destroy(bases[nomBase].buildings[nomDismantleObject].doorL);
                                                        Destroy(bases[nomBase].buildings[nomDismantleObject].doorR);
                                                        bases[nomBase].buildings[nomDismantleObject].tip |= 128;
                                                    } else {
                                                        if (nomDismantleObject == Int16.Parse(dismantleObject.name)) Destroy(dismantleObject);
                                                        nomDismantleObject -= 100;
                                                        bases[nomBase].buildings2[nomDismantleObject].tip += 4;
                                                        rgo = Instantiate(proBuild[0, bases[nomBase].buildings2[nomDismantleObject].tip], Vector3.zero, Quaternion.identity);
                                                        rgo.name = string.Empty + (nomDismantleObject + 100);
                                                        rgo.transform.SetParent(pole.transform, false);
                                                        rgo.transform.position = new Vector3(bases[nomBase].buildings2[nomDismantleObject].posX / 100f, 0, bases[nomBase].buildings2[nomDismantleObject].posZ / 100f);
                                                    }
                                                }
                                                break;
                                            case 13:
                                                setArm(soldierBattle[nomSoldier]);
                                                setAnim(soldierBattle[nomSoldier], STOP);
                                                setGround(soldierBattle[nomSoldier]);
                                                break;
                                            case 15:
                                                if (socketGet.getByte() == 0) {
                                                    showMessage(constString[59], 0, 0);
                                                } else {
                                                    showMessage(constString[60], 0, 0);
                                                }
                                                break;
                                            case 16:
                                                if (socketGet.getByte() == 1) {
                                                    x = socketGet.getUInt();
                                                    y = socketGet.getUShort();
                                                    for (n2 = 0; n2 < maxSoldierBase; n2++) {
                                                        if (x == soldierBattle[n2].idBase && y == soldierBattle[n2].idSoldier) {
                                                            soldierBattle[n2].health = socketGet.getByte();
                                                            showMessage(constString[61] + socketGet.getByte(), 0, 0);
                                                            break;
                                                        }
                                                    }
                                                }
                                                break;
                                            case 17://Set smoke
                                                if (socketGet.getByte() == 1) {
                                                    for (i = 0; i < 16; i++) {
                                                        if (smoke[i].time == 0) {
                                                            addSmoke(i);
                                                            break;
                                                        }
                                                    }
                                                }
                                                break;
                                        }
                                        // During this client's step the battle menu is refreshed.
                                        if (stepInBattle == 1) showMenuInBattle();
                                        // 65484 is 0xFFCC, so every other flag survives the AND,
                                        // including 1024 raised by a kill above.
                                        stateMenu0 &= 65484;//Clear flags 1, 2, 16, 32
                                        Debug.Log("stepInBattle " + stepInBattle + "  stateMenu0 " + stateMenu0);
                                        break;
                                    case 10://Next step in battle
                                        switch (f21) {
                                            case 0:
                                                // Variant 0 only schedules a 5-second poll in a
                                                // battle between two human bases.
                                                if ((state & TURN_HUMAN_BATTLE) != 0) timeAsk = 5f;
                                                break;
                                            case 1:
                                                // Variant 1 changes the step. stepInBattle is
                                                // inverted in battles between two human bases and
                                                // the timer takes the new value. Then n time and
                                                // energy records follow, for own soldiers on this
                                                // client's step and for opponents otherwise.
                                                stepInBattle = socketGet.getByte();
                                                if ((state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) != 0) stepInBattle = (byte)(1 - stepInBattle);
                                                timeStep = socketGet.getInt();
                                                menuTimeText.text = string.Empty + (int)Math.Round(timeStep);
                                                n = socketGet.getByte();
                                                if (stepInBattle > 0) {//Own step
                                                    for (i = 0; i < n; i++) {
                                                        y = socketGet.getUShort();
                                                        x = socketGet.getUInt();
                                                        for (n2 = 0; n2 < maxSoldierBase; n2++) {
                                                            if (x == soldierBattle[n2].idBase && y == soldierBattle[n2].idSoldier) {
                                                                soldierBattle[n2].time   = socketGet.getByte();
                                                                soldierBattle[n2].energy = socketGet.getByte();
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    if (nomSoldier < 0) {
                                                        for (nomSoldier = 0; nomSoldier < maxSoldierBase; nomSoldier++) {
                                                            if (soldierBattle[nomSoldier].health < soldierBattle[nomSoldier].healthMax) break;
                                                        }
                                                    }
                                                    showMenuInBattle();
                                                    soldierBattle[nomSoldier].nMObstacle.enabled = false;
                                                    setObstacle((soldierBattle[nomSoldier].shield & 0x3f) < BASE_ROBOT_1);
                                                    rings.transform.position = new Vector3(soldierBattle[nomSoldier].GO.transform.position.x, 0.03f, soldierBattle[nomSoldier].GO.transform.position.z);
                                                    rings.SetActive(true);
                                                    setGround(soldierBattle[nomSoldier]);
                                                    camMain.transform.position = new Vector3(camMainBattleX + soldierBattle[nomSoldier].GO.transform.position.x, camMainBattleY, camMainBattleZ + soldierBattle[nomSoldier].GO.transform.position.z);
                                                    setArm(soldierBattle[nomSoldier]);
                                                } else {//Step of opponent
                                                    for (i = 0; i < n; i++) {
                                                        y = socketGet.getUShort();
                                                        x = socketGet.getUInt();
                                                        for (n2 = 0; n2 < maxSoldierBase; n2++) {
                                                            if (x == soldierAlien[n2].idBase && y == soldierAlien[n2].idSoldier) {
                                                                soldierAlien[n2].time   = socketGet.getByte();
                                                                soldierAlien[n2].energy = socketGet.getByte();
                                                                break;
                                                            }
                                                        }
                                                        if (n2 >= maxSoldierBase) {
                                                            for (n2 = 0; n2 < 20; n2++) {
                                                                if (x == soldierNeutral[n2].idBase && y == soldierNeutral[n2].idSoldier) {
                                                                    soldierNeutral[n2].time   = socketGet.getByte();
                                                                    soldierNeutral[n2].energy = socketGet.getByte();
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // On the opponent's step the battle menu hides, and
                                                    // the selected soldier gets its obstacle back and
                                                    // its ring hidden. The first alive alien becomes
                                                    // active with kolMove 0 and a 15-tick pause. The
                                                    // computer-side branch picks it up when the state is
                                                    // not a human turn.
                                                    hiddenMenuInBattle();
                                                    if (nomSoldier >= 0) {
                                                        soldierBattle[nomSoldier].nMObstacle.enabled = true;
                                                        rings.SetActive(false);
                                                    }
                                                    for (nomSoldierAlien = 0; nomSoldierAlien < maxSoldierBase; nomSoldierAlien++) {
                                                        if (soldierAlien[nomSoldierAlien].health < soldierAlien[nomSoldierAlien].healthMax) break;
                                                    }
                                                    setArm(soldierAlien[nomSoldierAlien]);
                                                    camMain.transform.position = new Vector3(camMainBattleX + soldierAlien[nomSoldierAlien].GO.transform.position.x, camMainBattleY, camMainBattleZ + soldierAlien[nomSoldierAlien].GO.transform.position.z);
                                                    soldierAlien[nomSoldierAlien].nMObstacle.enabled = false;
                                                    setObstacle((soldierAlien[nomSoldierAlien].shield & 0x3f) < BASE_ROBOT_1);
                                                    kolMove = 0;
                                                    soldierAlienPause = 15;
                                                }
//Renew soldier battle trace---------------
                                                if (trace2Old != null) Destroy(trace2Old);
                                                trace2Old = trace2[0];
                                                trace2[0] = null;
                                                if (trace2Old != null) {
                                                    trace2Old.GetComponent<MeshRenderer>().material = matBlueRay2;
                                                    matBlueRay2.SetFloat("_Opacity", 1f);
                                                }
                                                // The old trace is renewed as in the step start
                                                // above, then setStep applies the new step before
                                                // the smoke ages.
                                                setStep(stepInBattle);
                                                for (i = 0; i < 16; i++) {
                                                    if (smoke[i].time != 0) {
                                                        smoke[i].time -= 1;
                                                        if ((smoke[i].time & 31) == 0) {
                                                            smoke[i].GO.GetComponent<SmokeEvent>().end();
                                                            smoke[i].time = 0;
                                                        }
                                                    }
                                                }
                                                if ((state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) != 0) timeAsk = 5f;
                                                // At the start of the opponent's step in a
                                                // TURN_ALIEN_BATTLE state, the battle is broken off
                                                // when no alive alien has loaded rounds or a spare.
                                                // A spare is a slot 2 to 11 whose value shifted
                                                // right by 8 equals that of arm[0]. Example: arm[0]
                                                // 0x0500 (empty) with arm[4] 0x0503 counts as able
                                                // to fire. Breaking off sends sendBattleBreak and
                                                // sets state and nomBase to 0.
                                                if ((state & TURN_ALIEN_BATTLE) != 0 && stepInBattle == 0) {//Opponents without ammo break the battle
                                                    for (i = 0; i < 20; i++) {
                                                        if (soldierAlien[i].idBase != 0 && soldierAlien[i].health < soldierAlien[i].healthMax) {
                                                            if ((soldierAlien[i].arm[0] & 255) != 0) break;
                                                            for (j = 2; j < 12; j++) {
                                                                if (soldierAlien[i].arm[j] >> 8 == soldierAlien[i].arm[0] >> 8) break;
                                                            }
                                                            if (j < 12) break;
                                                        }
                                                    }
                                                    if (i >= 20) {
                                                        sendBattleBreak();
                                                        state = 0;
                                                        nomBase = 0;
                                                    }
                                                }
                                                break;
                                        }
                                        break;
                                    case 11://Events of bases
                                        switch (f21) {
                                            case 0://Buildings are ready
                                                x = socketGet.getUInt();
                                                // Buildings finished: a base id of 0, or one that is
                                                // not in the four slots, is ignored.
                                                if (x == 0) break;
                                                for (i = 0; i < 4; i++) {
                                                    if (x == bases[i].idBase) break;
                                                }
                                                if (i >= 4) break;
                                                bases[i].countBuildings = socketGet.getByte();
                                                bases[i].fNotReady = false;
                                                for (j = 0; j < bases[i].countBuildings; j++) {
                                                    bases[i].buildings[j].ready = socketGet.getUInt();
                                                    bases[i].buildings[j].posX = socketGet.getShort();
                                                    bases[i].buildings[j].posZ = socketGet.getShort();
                                                    bases[i].buildings[j].posRY = socketGet.getByte();
                                                    bases[i].buildings[j].tip = socketGet.getByte();
                                                    if (bases[i].buildings[j].ready != 0) bases[i].fNotReady = true;
                                                }
                                                bases[i].countLivings     = socketGet.getByte();
                                                bases[i].countDinings     = socketGet.getByte();
                                                bases[i].countHospitals   = socketGet.getByte();
                                                bases[i].countShowers     = socketGet.getByte();
                                                bases[i].countLaboratories= socketGet.getByte();
                                                bases[i].countStores      = socketGet.getByte();
                                                bases[i].countWorks       = socketGet.getByte();
                                                // cb is a bitmask of finished building types, where
                                                // bit b names nameOblect[b + 1], joined by commas.
                                                // Example: cb 0x05 lists nameOblect[1] and
                                                // nameOblect[3]. With no bit set, str stays null and
                                                // prints as empty.
                                                cb = socketGet.getByte();
                                                str = null;
                                                for (j = 1, k = 1; j < 8; j++, k <<= 1) {
                                                    if ((cb & k) != 0) {
                                                        if (str != null) str += ", ";
                                                        str += nameOblect[j];
                                                    }
                                                }
                                                showMessage(constString[62] + "\r\n" + str + "\r\n" + constString[63] + " " + bases[i].name + "\r\n" + constString[64], 0, 0);
                                                // For the selected base the 3D field is rebuilt with
                                                // createPole(1, nomBase), and an open base-info menu
                                                // (6) or sponsors menu (4) is refreshed.
                                                if (i == nomBase) {
                                                    dropPole();
                                                    createPole(1, nomBase);
                                                    if (stateMenu == 6) {
                                                        hiddenMenuBaseInfo();
                                                        showMenuBaseInfo();
                                                    } else if (stateMenu == 4) {
                                                        hiddenMenuSponsors();
                                                        showMenuSponsors();
                                                    }
                                                }
                                                drawBasesIcon();
                                                break;
                                            case 1://Soldiers are ready
                                                n = socketGet.getByte();
                                                if (n > 0) {
                                                    str = null;
                                                    for (i = 0; i < n; i++) {
                                                        y = socketGet.getUShort();
                                                        x = socketGet.getUInt();
                                                        for (j = 0; j < maxSoldiers; j++) {
                                                            if (x == soldiers[j].idBase && y == soldiers[j].idSoldier) {
                                                                soldiers[j].ready     = 0;
                                                                soldiers[j].healthMax = socketGet.getByte();
                                                                if (str != null) str += ", ";
                                                                // Each ready soldier gets ready 0 and a new
                                                                // healthMax, and its display name is names[idSoldier
                                                                // >> 8] followed by familes[idSoldier & 255].
                                                                // Example: idSoldier 0x0312 gives names[3] and
                                                                // familes[18].
                                                                str = str + names[soldiers[j].idSoldier >> 8] + " " + familes[soldiers[j].idSoldier & 255];
                                                            }
                                                        }
                                                    }
                                                    showMessage(constString[65] + "\r\n" + str, 0, 0);
                                                    switch (stateMenu) {
                                                        case 6: hiddenMenuBaseInfo(); showMenuBaseInfo(); break;
                                                        case 7: hiddenMenuSoldiers(); showMenuSoldiers(); break;
                                                        case 22: hiddenMenuHelicopter(); showMenuHelicopter(); break;
                                                    }
                                                }
                                                break;
                                            case 2://Research is finished
                                                x = socketGet.getUInt();
                                                for (i = 0; i < 4; i++) {
                                                    if (x == bases[i].idBase) break;
                                                }
                                                // n is the finished item: its low 6 bits are the
                                                // item number and its top two bits the level 0 to 3.
                                                n = socketGet.getByte();
                                                cb = socketGet.getByte();
                                                // A cb below 100 brings the research list and all 64
                                                // technology bytes. A value of 100 or more means
                                                // neither follows.
                                                if (cb < 100) {
                                                    bases[i].countResearch = cb;
                                                    for (j = 0; j < bases[i].countResearch; j++) {
                                                        bases[i].research[j].ready = socketGet.getUInt();
                                                        bases[i].research[j].count = socketGet.getByte();
                                                        bases[i].research[j].tip   = socketGet.getByte();
                                                        bases[i].research[j].dCount = 0;
                                                    }
                                                    for (j = 0; j < 64; j++) {
                                                        technology[j] = socketGet.getByte();
                                                    }
                                                }
                                                if (n != 0) {
                                                    str  = string.Empty;
                                                    str2 = "\r\n\r\n" + constString[66] + "\r\n";
                                                    // Item 31 has its own message below. Other items
                                                    // announce the next level of the same item, m(2 +
                                                    // level), while the level is below 3.
                                                    if ((n & 63) != 31) {
                                                        if (n >> 6 < 3) {
                                                            str = str2 + nameArm[n & 63] + " m" + (2 + (n >> 6));
                                                            // For a first-level item, some other items are also
                                                            // named at m1. This happens only when their
                                                            // technology byte equals 15, meaning all four low
                                                            // level bits are set, and the pairs are fixed per
                                                            // item number.
                                                            if (n >> 6 == 0) {
                                                                switch (n & 63) {
                                                                    case 17: if (technology[2] == 15) str += ", " + nameArm[19] + " m1"; break;
                                                                    case 18: if (technology[3] == 15) str += ", " + nameArm[20] + " m1"; break;
                                                                    case 19: if (technology[4] == 15) str += ", " + nameArm[21] + " m1"; break;
                                                                    case 20: if (technology[5] == 15) str += ", " + nameArm[22] + " m1"; break;
                                                                    case 25:
                                                                        if (technology[0]  == 15) str += ", " + nameArm[17] + " m1";
                                                                        if (technology[1]  == 15) str += ", " + nameArm[18] + " m1";
                                                                        if (technology[6]  == 15) str += ", " + nameArm[27] + " m1";
                                                                        if (technology[7]  == 15) str += ", " + nameArm[28] + " m1";
                                                                        if (technology[13] == 15) str += ", " + nameArm[26] + " m1";
                                                                        break;
                                                                    case 26:
                                                                        if (technology[14] == 15) str += ", " + nameArm[29] + " m1";
                                                                        if (technology[15] == 15) str += ", " + nameArm[30] + " m1";
                                                                        break;
                                                                    case 27: if (technology[25] == 15) str += ", " + nameArm[29] + " m1" + ", " + nameArm[30] + " m1"; break;
                                                                    case 33: if (technology[18] == 15) str += ", " + nameArm[35] + " m1"; break;
                                                                    case 34: if (technology[19] == 15) str += ", " + nameArm[36] + " m1"; break;
                                                                    case 35: if (technology[20] == 15) str += ", " + nameArm[37] + " m1"; break;
                                                                    case 36: if (technology[21] == 15) str += ", " + nameArm[38] + " m1"; break;
                                                                    case 37: if (technology[6]  == 15) str += ", " + nameArm[39] + " m1"; break;
                                                                    case 38: if (technology[7]  == 15) str += ", " + nameArm[40] + " m1"; break;
                                                                    case 39: if (technology[8]  == 15) str += ", " + nameArm[41] + " m1"; break;
                                                                    case 40: if (technology[9]  == 15) str += ", " + nameArm[42] + " m1"; break;
                                                                    case 41: if (technology[14] == 15) str += ", " + nameArm[43] + " m1"; break;
                                                                    case 42: if (technology[15] == 15) str += ", " + nameArm[44] + " m1"; break;
                                                                    case 45:
                                                                        if (technology[26] == 15) str += ", " + nameArm[47] + " m1";
                                                                        if (technology[27] == 15) str += ", " + nameArm[48] + " m1";
                                                                        if (technology[25] == 15) str += ", " + nameArm[46] + " m1";
                                                                        break;
                                                                    case 46:
                                                                        if (technology[28] == 15) str += ", " + nameArm[49] + " m1";
                                                                        if (technology[29] == 15) str += ", " + nameArm[50] + " m1";
                                                                        break;
                                                                    case 47: if (technology[45] == 15) str += ", " + nameArm[49] + " m1" + ", " + nameArm[50] + " m1"; break;
                                                                    case 51: if (technology[34] == 15) str += ", " + nameArm[53] + " m1"; break;
                                                                    case 52: if (technology[35] == 15) str += ", " + nameArm[54] + " m1"; break;
                                                                    case 53: if (technology[36] == 15) str += ", " + nameArm[55] + " m1"; break;
                                                                    case 54: if (technology[37] == 15) str += ", " + nameArm[56] + " m1"; break;
                                                                    case 57:
                                                                        if (technology[46] == 15) str += ", " + nameArm[59] + " m1";
                                                                        if (technology[47] == 15) str += ", " + nameArm[60] + " m1";
                                                                        if (technology[45] == 15) str += ", " + nameArm[58] + " m1";
                                                                        break;
                                                                    case 58:
                                                                        if (technology[48] == 15) str += ", " + nameArm[61] + " m1";
                                                                        if (technology[49] == 15) str += ", " + nameArm[62] + " m1";
                                                                        break;
                                                                    case 59: if (technology[58] == 15) str += ", " + nameArm[61] + " m1" + ", " + nameArm[62] + " m1"; break;
                                                                }
                                                            }
                                                        } else {
                                                            // At level 3 no further level is announced. Instead
                                                            // the m1 items this research opens are listed, each
                                                            // only when its required technology byte is nonzero.
                                                            switch (n & 63) {
                                                                case 1:  if (technology[24] != 0) str = str2 + nameArm[17] + " m1"; break;
                                                                case 2:  if (technology[24] != 0) str = str2 + nameArm[18] + " m1"; break;
                                                                case 3:  if (technology[16] != 0) str = str2 + nameArm[19] + " m1"; break;
                                                                case 4:  if (technology[17] != 0) str = str2 + nameArm[20] + " m1"; break;
                                                                case 5:  if (technology[18] != 0) str = str2 + nameArm[21] + " m1"; break;
                                                                case 6:  if (technology[19] != 0) str = str2 + nameArm[22] + " m1"; break;
                                                                case 7:
                                                                    if (technology[24] != 0) str = str2 + nameArm[27] + " m1";
                                                                    if (technology[36] != 0) str += ", " + nameArm[39] + " m1";
                                                                    break;
                                                                case 8:
                                                                    if (technology[24] != 0) str = str2 + nameArm[28] + " m1";
                                                                    if (technology[37] != 0) str += ", " + nameArm[40] + " m1";
                                                                    break;
                                                                case 9:  if (technology[38] != 0) str = str2 + nameArm[41] + " m1"; break;
                                                                case 10: if (technology[39] != 0) str = str2 + nameArm[42] + " m1"; break;
                                                                case 13: str = str2 + nameArm[25] + " m1"; break;
                                                                case 14: if (technology[24] != 0) str = str2 + nameArm[26] + " m1"; break;
                                                                case 15:
                                                                    if (technology[25] != 0) str = str2 + nameArm[29] + " m1";
                                                                    if (technology[40] != 0) str += ", " + nameArm[43] + " m1";
                                                                    break;
                                                                case 16:
                                                                    if (technology[25] != 0) str = str2 + nameArm[30] + " m1";
                                                                    if (technology[41] != 0) str += ", " + nameArm[44] + " m1";
                                                                    break;
                                                                case 17: str = str2 + nameArm[33] + " m1"; break;
                                                                case 18: str = str2 + nameArm[34] + " m1"; break;
                                                                case 19: if (technology[32] != 0) str = str2 + nameArm[35] + " m1"; break;
                                                                case 20: if (technology[33] != 0) str = str2 + nameArm[36] + " m1"; break;
                                                                case 21: if (technology[34] != 0) str = str2 + nameArm[37] + " m1"; break;
                                                                case 22: if (technology[35] != 0) str = str2 + nameArm[38] + " m1"; break;
                                                                case 23: str = str2 + nameArm[32] + " m1"; break;
                                                                case 25:
                                                                    if (technology[13] != 0) str = str2 + nameArm[26] + " m1";
                                                                    str += ", " + nameArm[45] + " m1";
                                                                    break;
                                                                case 26: if (technology[44] != 0) str = str2 + nameArm[46] + " m1"; break;
                                                                case 27:
                                                                    if (technology[25] != 0 && technology[14] == 15) str = str2 + nameArm[29] + " m1";
                                                                    if (technology[44] != 0) str += ", " + nameArm[47] + " m1";
                                                                    break;
                                                                case 28:
                                                                    if (technology[25] != 0 && technology[15] == 15) str = str2 + nameArm[30] + " m1";
                                                                    if (technology[44] != 0) str += ", " + nameArm[48] + " m1";
                                                                    break;
                                                                case 29: if (technology[45] != 0) str = str2 + nameArm[49] + " m1"; break;
                                                                case 30: if (technology[45] != 0) str = str2 + nameArm[50] + " m1"; break;
                                                                case 32: str = str2 + nameArm[63] + " m1"; break;
                                                                case 33: str = str2 + nameArm[51] + " m1"; break;
                                                                case 34: str = str2 + nameArm[52] + " m1"; break;
                                                                case 35: if (technology[50] != 0) str = str2 + nameArm[53] + " m1"; break;
                                                                case 36: if (technology[51] != 0) str = str2 + nameArm[54] + " m1"; break;
                                                                case 37: if (technology[52] != 0) str = str2 + nameArm[55] + " m1"; break;
                                                                case 38: if (technology[53] != 0) str = str2 + nameArm[56] + " m1"; break;
                                                                case 45:
                                                                    if (technology[25] != 0) str = str2 + nameArm[46] + " m1";
                                                                    str += ", " + nameArm[57] + " m1";
                                                                    break;
                                                                case 46: if (technology[57] != 0) str = str2 + nameArm[58] + " m1"; break;
                                                                case 47:
                                                                    if (technology[45] != 0 && technology[28] == 15) str = str2 + nameArm[49] + " m1";
                                                                    if (technology[56] != 0) str += ", " + nameArm[59] + " m1";
                                                                    break;
                                                                case 48:
                                                                    if (technology[45] != 0 && technology[29] == 15) str = str2 + nameArm[50] + " m1";
                                                                    if (technology[56] != 0) str += ", " + nameArm[60] + " m1";
                                                                    break;
                                                                case 49: if (technology[57] != 0) str = str2 + nameArm[61] + " m1"; break;
                                                                case 50: if (technology[57] != 0) str = str2 + nameArm[62] + " m1"; break;
                                                                case 55: if (technology[56] != 0) str = str2 + nameArm[59] + " m1"; break;
                                                                case 56: if (technology[56] != 0) str = str2 + nameArm[60] + " m1"; break;
                                                                case 57: if (technology[45] != 0) str = str2 + nameArm[58] + " m1"; break;
                                                                case 59: if (technology[48] != 0) str = str2 + nameArm[61] + " m1"; break;
                                                                case 60: if (technology[49] != 0) str = str2 + nameArm[62] + " m1"; break;
                                                            }
                                                        }
                                                        // n1 is this level's bit in a technology byte: 1 for
                                                        // level 0 up to 8 for level 3.
                                                        n1 = 1 << (n >> 6);//Bit of the level
                                                        // Most items announce themselves at m(1 + level).
                                                        // Items in the six combined groups announce the
                                                        // group's lead item (25, 26, 45, 46, 57 or 58) only
                                                        // once all three member technologies have this
                                                        // level's bit. Example: n 0x59 is item 25 at level 1
                                                        // with n1 2, and nameArm[25] m2 is named only if
                                                        // technology[24], [26] and [27] all have bit 2 set.
                                                        switch (n & 63) {
                                                            default:
                                                                showMessage(constString[67] + "\r\n\r\n" + constString[68] + "\r\n" + nameArm[n & 63] + " m" + (1 + (n >> 6)) + str, 0, 0);
                                                                break;
                                                            case 25: case 27: case 28:
                                                                if ((technology[24] & n1) != 0 && (technology[26] & n1) != 0 && (technology[27] & n1) != 0) {
                                                                    showMessage(constString[67] + "\r\n\r\n" + constString[68] + "\r\n" + nameArm[25] + " m" + (1 + (n >> 6)) + str, 0, 0);
                                                                } else {
                                                                    showMessage(constString[67] + str, 0, 0);
                                                                }
                                                                break;
                                                            case 26: case 29: case 30:
                                                                if ((technology[25] & n1) != 0 && (technology[28] & n1) != 0 && (technology[29] & n1) != 0) {
                                                                    showMessage(constString[67] + "\r\n\r\n" + constString[68] + "\r\n" + nameArm[26] + " m" + (1 + (n >> 6)) + str, 0, 0);
                                                                } else {
                                                                    showMessage(constString[67] + str, 0, 0);
                                                                }
                                                                break;
                                                            case 45: case 47: case 48:
                                                                if ((technology[44] & n1) != 0 && (technology[46] & n1) != 0 && (technology[47] & n1) != 0) {
                                                                    showMessage(constString[67] + "\r\n\r\n" + constString[68] + "\r\n" + nameArm[45] + " m" + (1 + (n >> 6)) + str, 0, 0);
                                                                } else {
                                                                    showMessage(constString[67] + str, 0, 0);
                                                                }
                                                                break;
                                                            case 46: case 49: case 50:
                                                                if ((technology[45] & n1) != 0 && (technology[48] & n1) != 0 && (technology[49] & n1) != 0) {
                                                                    showMessage(constString[67] + "\r\n\r\n" + constString[68] + "\r\n" + nameArm[46] + " m" + (1 + (n >> 6)) + str, 0, 0);
                                                                } else {
                                                                    showMessage(constString[67] + str, 0, 0);
                                                                }
                                                                break;
                                                            case 57: case 59: case 60:
                                                                if ((technology[56] & n1) != 0 && (technology[58] & n1) != 0 && (technology[59] & n1) != 0) {
                                                                    showMessage(constString[67] + "\r\n\r\n" + constString[68] + "\r\n" + nameArm[57] + " m" + (1 + (n >> 6)) + str, 0, 0);
                                                                } else {
                                                                    showMessage(constString[67] + str, 0, 0);
                                                                }
                                                                break;
                                                            case 58: case 61: case 62:
                                                                if ((technology[57] & n1) != 0 && (technology[60] & n1) != 0 && (technology[61] & n1) != 0) {
                                                                    showMessage(constString[67] + "\r\n\r\n" + constString[68] + "\r\n" + nameArm[58] + " m" + (1 + (n >> 6)) + str, 0, 0);
                                                                } else {
                                                                    showMessage(constString[67] + str, 0, 0);
                                                                }
                                                                break;
                                                        }
                                                    } else {//Research 31
                                                        // Item 31 counts the consecutive set bits of
                                                        // technology[30] from bit 0, minus one, as k. The
                                                        // message names the bonus +10k and the next step
                                                        // +10(k + 1), the latter only while k is below 7.
                                                        // Example: technology[30] 0b0111 gives k 2, so +20
                                                        // now and +30 next.
                                                        for (k = 0, j = 1; k < 8; k++, j <<= 1) {
                                                            if ((technology[30] & j) == 0) break;
                                                        }
                                                        k--;
                                                        if (k < 7) str = str2 + constString[69] + "+" + 10 * (1 + k);
                                                        if (k > 0) {
                                                            showMessage(constString[67] + "\r\n\r\n" + constString[70] + "\r\n" + constString[69] + "+" + 10 * k + str, 0, 0);
                                                        } else {
                                                            showMessage(constString[67] + "\r\n\r\n" + constString[70] + "\r\n" + constString[69] + str, 0, 0);
                                                        }
                                                    }
                                                }
                                                // An open base-info menu (6) or research menu (9) is
                                                // rebuilt to show the change.
                                                if (stateMenu == 6) {
                                                    hiddenMenuBaseInfo();
                                                    showMenuBaseInfo();
                                                } else if (stateMenu == 9) {
                                                    hiddenMenuResearch();
                                                    showMenuResearch();
                                                }
                                                break;
                                            case 3://Manufacture is finished
                                                x = socketGet.getUInt();
                                                for (i = 0; i < 4; i++) {
                                                    if (x == bases[i].idBase) break;
                                                }
                                                // Manufacture finished: n is the product, packed as
                                                // in research, followed by the production list and
                                                // then a store count. A count above 0 brings a new
                                                // store list, and the notice then ends with
                                                // constString[71]; otherwise it ends with
                                                // constString[72]. The notice appears only for
                                                // nonzero n.
                                                n = socketGet.getByte();
                                                bases[i].countProduct = socketGet.getByte();
                                                for (j = 0; j < bases[i].countProduct; j++) {
                                                    bases[i].product[j].ready  = socketGet.getUInt();
                                                    bases[i].product[j].count  = socketGet.getByte();
                                                    bases[i].product[j].tip    = socketGet.getByte();
                                                    bases[i].product[j].dCount = 0;
                                                }
                                                cb = socketGet.getByte();
                                                if (cb > 0) {
                                                    bases[i].countStore = cb;
                                                    for (j = 0; j < bases[i].countStore; j++) {
                                                        bases[i].store[j].arm      = socketGet.getUShort();
                                                        bases[i].store[j].count    = socketGet.getUShort();
                                                    }
                                                    if (n != 0) showMessage(constString[62] + "\r\n" + nameArm[n & 63] + " m" + (1 + (n >> 6)) + "\r\n" + constString[63] + " " + bases[i].name + "\r\n" + constString[64] + "\r\n\r\n" + constString[71], 0, 0);
                                                } else if (n != 0) {
                                                    showMessage(constString[62] + "\r\n" + nameArm[n & 63] + " m" + (1 + (n >> 6)) + "\r\n" + constString[63] + " " + bases[i].name + "\r\n" + constString[64] + "\r\n\r\n" + constString[72], 0, 0);
                                                }
                                                if (stateMenu == 6) {
                                                    hiddenMenuBaseInfo();
                                                    showMenuBaseInfo();
                                                } else if (stateMenu == 11) {
                                                    hiddenMenuManufacture();
                                                    showMenuManufacture();
                                                }
                                                break;
                                        }
                                        break;
                                    case 12://Research list
                                        switch (f21) {
                                            case 0:
                                                x = socketGet.getUInt();
                                                for (i = 0; i < 4; i++) {
                                                    if (x == bases[i].idBase) break;
                                                }
                                                if (i < 4) {
                                                    // Variant 0 reads a 16-bit n1. When the flag byte
                                                    // after it is set, a store list comes before the
                                                    // research list, but only if n1 exceeds 256.
                                                    n1 = socketGet.getUShort();
                                                    if (socketGet.getByte() > 0) {
                                                        if (n1 > 256) {
                                                            bases[i].countStore            = socketGet.getByte();
                                                            for (j = 0; j < bases[i].countStore; j++) {
                                                                bases[i].store[j].arm      = socketGet.getUShort();
                                                                bases[i].store[j].count    = socketGet.getUShort();
                                                            }
                                                        }
                                                        bases[i].countResearch = socketGet.getByte();
                                                        for (j = 0; j < bases[i].countResearch; j++) {
                                                            bases[i].research[j].ready = socketGet.getUInt();
                                                            bases[i].research[j].count = socketGet.getByte();
                                                            bases[i].research[j].tip   = socketGet.getByte();
                                                            bases[i].research[j].dCount = 0;
                                                        }
                                                    }
                                                }
                                                showMenuResearch();
                                                break;
                                            case 1:
                                                x = socketGet.getUInt();
                                                for (i = 0; i < 4; i++) {
                                                    if (x == bases[i].idBase) break;
                                                }
                                                bases[i].countResearch = socketGet.getByte();
                                                for (j = 0; j < bases[i].countResearch; j++) {
                                                    bases[i].research[j].ready = socketGet.getUInt();
                                                    bases[i].research[j].count = socketGet.getByte();
                                                    bases[i].research[j].tip   = socketGet.getByte();
                                                    bases[i].research[j].dCount = 0;
                                                }
                                                showMenuResearch();
                                                break;
                                        }
                                        break;
                                    case 13://Sponsors
                                        funds = socketGet.getInt();
                                        sponsorDsum = socketGet.getInt();
                                        sponsorCount = socketGet.getShort();
                                        showMenuSponsors();
                                        // A positive sponsor change is shown as a sum; otherwise
                                        // any sponsor count gives the plain notice.
                                        if (sponsorDsum > 0) {
                                            showMessage(constString[73] + ":\r\n\r\n" + sponsorDsum, 0, 0);
                                        } else if (sponsorCount > 0) {
                                            showMessage(constString[74], 0, 0);
                                        }
                                        break;
                                    case 14://Manufacture list
                                        switch (f21) {
                                            case 0:
                                                x = socketGet.getUInt();
                                                for (i = 0; i < 4; i++) {
                                                    if (x == bases[i].idBase) break;
                                                }
                                                if (i < 4) {
                                                    // Variant 0 of the production list carries funds
                                                    // first and skips a base that is not among the four
                                                    // slots.
                                                    funds = socketGet.getInt();
                                                    bases[i].countProduct = socketGet.getByte();
                                                    for (j = 0; j < bases[i].countProduct; j++) {
                                                        bases[i].product[j].ready  = socketGet.getUInt();
                                                        bases[i].product[j].count  = socketGet.getByte();
                                                        bases[i].product[j].tip    = socketGet.getByte();
                                                        bases[i].product[j].dCount = 0;
                                                    }
                                                }
                                                showMenuManufacture();
                                                break;
                                            case 1:
                                                x = socketGet.getUInt();
                                                for (i = 0; i < 4; i++) {
                                                    if (x == bases[i].idBase) break;
                                                }
                                                bases[i].countProduct = socketGet.getByte();
                                                for (j = 0; j < bases[i].countProduct; j++) {
                                                    bases[i].product[j].ready  = socketGet.getUInt();
                                                    bases[i].product[j].count  = socketGet.getByte();
                                                    bases[i].product[j].tip    = socketGet.getByte();
                                                    bases[i].product[j].dCount = 0;
                                                }
                                                showMenuManufacture();
                                                break;
                                        }
                                        break;
                                    case 15://Hidden state of all bases
                                        // Hidden flags for every base, each matched by id. A count
                                        // of 0 shows the name form instead.
                                        kolBase = socketGet.getByte();
                                        if (kolBase == 0) {
                                            showBaseNameForm(false);
                                            break;
                                        }
                                        for (i = 0; i < kolBase; i++) {
                                            x = socketGet.getUInt();
                                            for (j = 0; j < 4; j++) {
                                                if (x == bases[j].idBase) break;
                                            }
                                            bases[j].fHidden = socketGet.getUInt();
                                        }
                                        drawBasesIcon();
                                        break;
                                    case 16://Hidden state of one base
                                        // One base's hidden flag and funds; the hide button's text
                                        // is updated from the flag.
                                        x = socketGet.getUInt();
                                        for (i = 0; i < 4; i++) {
                                            if (x == bases[i].idBase) break;
                                        }
                                        bases[i].fHidden = socketGet.getUInt();
                                        funds = socketGet.getInt();
                                        if (bases[i].fHidden != 0) {
                                            menuBasesButtonHiddenText.text = constString[55];//Show
                                        } else {
                                            menuBasesButtonHiddenText.text = constString[56];//Hide
                                        }
                                        drawBasesIcon();
                                        break;
                                    case 25://Top of players
                                        // Top players: n rows, each a level mask turned into a
                                        // rank by bit length, followed by a name. Rows 0 to n - 1
                                        // are activated.
                                        n = socketGet.getByte();
                                        for (k = 0; k < n; k++) {
                                            j = socketGet.getUShort();
                                            i = 0;
                                            while (j != 0) {
                                                i++;
                                                j = j >> 1;
                                            }
                                            topNic[k].text = rankText[i] + " " + socketGet.getString();
                                            topN[k].SetActive(true);
                                        }
                                        break;
                                }

                                excep = 12;

                            /*  ----------------  option  --------------  */

                                if (f20 != 0) {
                                    // Second pass over byte 22 for replies with a nonzero f20. 255
                                    // raises fMessage so the idle block sends an ask on a later
                                    // tick. 0 runs checkReady when stateMenu is nonzero and no
                                    // message window is open.
                                    switch (socketGet.buf[22]) {
                                        case 255:
                                            fMessage = 255;
                                            Debug.Log("Get fMessage " + fMessage + "  stateMenu0 " + stateMenu0);
                                            break;
                                        case 0://Для отключения messageProcess(), а также воостановления на ходу.
                                            if (stateMenu != 0 && !message.activeSelf) checkReady();
                                            break;
                                    }
                                }
                            }
                        } else

                        if (sock.Poll(0, SelectMode.SelectError)) {//Ional checking
                            // A socket error while waiting to read ends the exchange like the
                            // other failures, with its own log tag.
                            badSocket = true; readySocket = false;
                            sock.Close();
                            if (fs != null) { fs.Close(); fs = null; }
                            File.AppendAllText(dir + "/log.txt", "[Socket error 3]\n\n");
                            Debug.Log("Socket error 2");
                            break;
                        }

                    } catch (Exception ex4) {
                        // Any exception in reading or decoding lands here. excep in the log line
                        // gives the last stage marker set, from 1 while reading up to 13 and 100
                        // in the battle load, which locates where a reply failed.
                        badSocket = true; readySocket = false;
                        sock.Close();
                        if (fs != null) { fs.Close(); fs = null; }
                        File.AppendAllText(dir + "/log.txt", "Socket5  ex=" + excep + "  Exception " + ex4 + "\n");
                        Debug.Log("Socket5 Exception " + ex4);
                    }
                    break;
            }

//Timeout connection
            if (readySocket) {
                // timeConnect restarts at the send and on every chunk received, so this fires
                // after 10 seconds without data. The log line reads the socket's properties before
                // Close, and badSocket then starts the retry logic above.
                timeConnect += Time.fixedDeltaTime;
                if (timeConnect >= 10) {//Time for connect/recieve timeout!
                    File.AppendAllText(dir + "/log.txt", "[timeout  get: " + socketGet.kolGet + "  isConnected: " + sock.Connected + "  ReceiveBufferSize " + sock.ReceiveBufferSize + "  ReceiveTimeout " + sock.ReceiveTimeout + "  Available " + sock.Available + "]\n\n");
                    Debug.Log("lost connect");
                    badSocket = true; readySocket = false;
                    sock.Close();
                    if (fs != null) { fs.Close(); fs = null; }
                    timeConnect = 0f;
                }
            }
        }
    }
}
