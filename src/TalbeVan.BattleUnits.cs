/*
 * Battle-time helpers for a partial game controller: they order soldiers, pick which ad source to
 * use, switch navigation blockers on buildings and units, and build ground items and smoke from
 * values read in sequence from socketGet. nextSoldier drives most of the rest: it moves the
 * selection to the next wounded unit, calls setObstacle for that unit's class, places the
 * selection ring, refreshes the menu, calls setArm, then setGround, and moves the camera. Most
 * methods share the current base bases[nomBase], the slot arrays soldierBattle, soldierAlien and
 * soldierNeutral, where idBase 0 marks an empty slot, and the turn flags held in state. addGround
 * and addSmoke consume the stream, so they must be called exactly where their fields sit in the
 * incoming message. setAnim and setArm both split the arm word the same way, taking the weapon
 * code from bits 8 to 13.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public partial class TalbeVan : MonoBehaviour
{
    /// <summary>
    /// Sorts the first k2 entries in place by ascending idSoldier with a simple exchange sort that
    /// compares each slot with every later one. For example, ids 5,3,4 become 3,5,4 on the first
    /// pass and 3,4,5 on the second. When k2 is 0 or 1 the outer loop never runs and the array is
    /// left unchanged.
    /// </summary>
    void orderSoldiers(Soldier[] soldierO, int k2)
    {
        // After pass i, slot i holds the smallest id left in slots i to k2-1, so the last slot
        // needs no pass of its own.
        for (int i = 0; i < k2 - 1; ++i)
        {
            Soldier saveO;
            for (int j = i + 1; j < k2; ++j)
            {
                if (soldierO[i].idSoldier > soldierO[j].idSoldier)
                {
                    saveO = soldierO[i];
                    soldierO[i] = soldierO[j];
                    soldierO[j] = saveO;
                }
            }
        }
    }

    /// <summary>
    /// Sets tipAds to the ad source that is ready: 1 for Unity Ads, 2 for the rewarded video, 3 for
    /// the interstitial, or 0 when none is ready. Each call checks at most two cases and alternates
    /// which source is tried first. A start value of 0, 2 or 3 tries Unity Ads and then the
    /// rewarded video. A start value of 1 tries the rewarded video and then Unity Ads. The
    /// interstitial is checked only when f1 is positive. Any other start value matches no case, so
    /// the result is 0.
    /// </summary>
    void checkAds(int f1)
    {
        for (int i = 0; i < 2; ++i)
        {
            // tipAds is set to the next source before its readiness check, so the second pass of
            // the loop moves on to the other case.
            switch (tipAds)
            {
                case 0:
                case 2:
                case 3:
                    // If Unity Ads is not ready, break leaves tipAds at 1, and the second pass
                    // therefore goes to the rewarded-video case.
                    tipAds = 1;
                    if (Advertisement.IsReady())
                    {
                        return;
                    }
                    break;

                case 1:
                    // When neither rewarded nor interstitial ads are ready, tipAds stays 2 here,
                    // so a second pass from this point returns to the Unity Ads check.
                    tipAds = 2;
                    if (this.rewardBasedVideo.IsLoaded())
                    {
                        return;
                    }
                    else if (this.RewardBasedVideoFailedToLoad >= 3)
                    {
                        // After three or more recorded load failures, the counter is reset and a
                        // new request is made. The source still counts as unavailable for this
                        // call.
                        this.RewardBasedVideoFailedToLoad = 0;
                        this.RequestRewardBasedVideo();
                    }

                    // The interstitial is only considered when f1 is positive. With f1 of 0 or
                    // less, only Unity Ads and the rewarded video can be selected.
                    if (f1 > 0)
                    {
                        if (TalbeVan.interstitial.IsLoaded())
                        {
                            tipAds = 3;
                            return;
                        }
                        else if (this.InterstitialFailedToLoad >= 3)
                        {
                            this.InterstitialFailedToLoad = 0;
                            this.RequestInterstitial();
                        }
                    }
                    break;
            }
        }

        // Reached only when both passes found nothing ready, so 0 means no ad source is available.
        tipAds = 0;
    }

    /// <summary>
    /// Enables or disables the NavMeshObstacle on every building of type 21 in the current base,
    /// depending on the battle step and whose turn the state flags show.
    /// </summary>
    void setStep(int stepInBattle)
    {
        bool obstacleOn;

        // && binds tighter than ||, so the test reads: alien turn flag set, or step 1 with the
        // human turn flag set, or any other step with the human turn flag clear. For example, step
        // 1 with no turn flags gives false, and step 0 with no turn flags gives true.
        if (stepInBattle != 1 && (state & TURN_HUMAN_BATTLE) == 0 || (stepInBattle == 1 && (state & TURN_HUMAN_BATTLE) != 0 || (state & TURN_ALIEN_BATTLE) != 0))
        {
            obstacleOn = true;
        }
        else
        {
            obstacleOn = false;
        }

        for (int i = 0; i < bases[nomBase].countBuildings2; ++i)
        {
            // Only buildings2 entries with tip 21 carry this toggled obstacle. Every such
            // GameObject needs a NavMeshObstacle component, or the .enabled access fails.
            if (bases[nomBase].buildings2[i].tip == 21)
            {
                bases[nomBase].buildings2[i].GO.GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled = obstacleOn;
            }
        }
    }

    /// <summary>
    /// infantry chooses which blocker set is active: obstacleAll when true, obstacleTank when false;
    /// exactly one of the two is active per building.
    /// </summary>
    void setObstacle(bool infantry)
    {
        // The index is declared once and reused by all four loops below, each of which resets it
        // to 0.
        int i = 0;

        for (; i < bases[nomBase].countBuildings; ++i)
        {
            bases[nomBase].buildings[i].obstacleAll.SetActive(infantry);
            bases[nomBase].buildings[i].obstacleTank.SetActive(!infantry);
        }

        // Buildings2 entries with tip 8 are skipped, so their blockers keep whatever state they
        // already had.
        for (i = 0; i < bases[nomBase].countBuildings2; ++i)
        {
            if (bases[nomBase].buildings2[i].tip != 8)
            {
                bases[nomBase].buildings2[i].obstacleAll.SetActive(infantry);
                bases[nomBase].buildings2[i].obstacleTank.SetActive(!infantry);
            }
        }

        float radius;

        // Each obstacle radius is rebuilt from scratch. Units whose shield class is BASE_ROBOT_1
        // or higher get an extra 0.8, giving 1.2 in infantry mode and 2.0 in vehicle mode.
        if (infantry)
        {
            radius = 0.4f;
        }
        else
        {
            radius = 1.2f;
        }

        // Human and alien slots share the index range 0 to maxSoldierBase-1. Empty slots, where
        // idBase is 0, are left untouched.
        for (i = 0; i < maxSoldierBase; ++i)
        {
            if (soldierBattle[i].idBase != 0)
            {
                // The shield class is held in the low 6 bits, so the mask keeps only values 0 to
                // 63 for the comparison.
                if ((soldierBattle[i].shield & 63) < BASE_ROBOT_1)
                {
                    soldierBattle[i].GO.GetComponent<UnityEngine.AI.NavMeshObstacle>().radius = radius;
                }
                else
                {
                    soldierBattle[i].GO.GetComponent<UnityEngine.AI.NavMeshObstacle>().radius = radius + 0.8f;
                }
            }

            if (soldierAlien[i].idBase != 0)
            {
                if ((soldierAlien[i].shield & 63) < BASE_ROBOT_1)
                {
                    soldierAlien[i].GO.GetComponent<UnityEngine.AI.NavMeshObstacle>().radius = radius;
                }
                else
                {
                    soldierAlien[i].GO.GetComponent<UnityEngine.AI.NavMeshObstacle>().radius = radius + 0.8f;
                }
            }
        }

        // Neutral units use a fixed 20 slots and always take the base radius, with no extra size
        // for robots.
        for (i = 0; i < 20; ++i)
        {
            if (soldierNeutral[i].idBase != 0)
            {
                soldierNeutral[i].GO.GetComponent<UnityEngine.AI.NavMeshObstacle>().radius = radius;
            }
        }
    }

    /// <summary>
    /// Reads one ground item into slot i1 and, for weapon codes, places a copy of the matching
    /// weapon model at that spot. For code 31 it instead wakes up the soldier the item refers to,
    /// but only when isNew is true. Any other code stores the data but creates nothing, and
    /// groundGO[i1] is not changed.
    /// </summary>
    void addGround(int i1, bool isNew)
    {
        Vector3 v3;

        // The read order is fixed: posX, posZ, rotation, then arm. Reading out of order would
        // shift every following field in the stream.
        ground[i1].posX = socketGet.getShort();
        ground[i1].posZ = socketGet.getShort();
        // The rotation arrives in hundredths of a degree, so a value of 9000 gives a yaw of 90.
        float rotY = socketGet.getShort() / 100f;
        ground[i1].arm = socketGet.getUShort();

        // Positions are stored in hundredths of a world unit, so a posX of 1250 is placed at x =
        // 12.5.
        v3.x = ground[i1].posX / 100f;
        v3.z = ground[i1].posZ / 100f;

        // >> binds tighter than &, so this is (arm >> 8) & 63. For example, arm 0x1F85 gives code
        // 31.
        switch (ground[i1].arm >> 8 & 63)
        {
            case 1:
            case 17:
            case 33:
            // Weapon codes 1, 17, 33 and 51 all map to the same
            // model, Arm1; the other groups below follow the same pattern.
            case 51:
                v3.y = 0.5238315f;
                // The weapon model is copied from the prefab's right-hand bone chain and gets its
                // own height and tilt. rotY supplies the yaw.
                groundGO[i1] = Instantiate(proSoldat.transform.Find("Bip001").Find("Bip001 Pelvis").Find("Bip001 Spine").Find("Bip001 Spine1").Find("Bip001 Spine2").Find("Bip001 Spine3").Find("Bip001 Neck").Find("Bip001 R Clavicle").Find("Bip001 R UpperArm").Find("Bip001 R Forearm").Find("Bip001 R Hand").Find("Bip001 R Finger2").Find("Bip001 R Finger21").Find("Bip001 R Finger2Nub").Find("Arm1").gameObject, v3, Quaternion.identity);
                groundGO[i1].transform.localScale = Vector3.one;
                groundGO[i1].transform.Rotate(-61.446f, rotY, 97.356f);
                // 2*position minus Center moves the object by the offset between its origin and
                // its Center child. As a result, Center, not the origin, ends up at the requested
                // x and z. The height is then forced back to the fixed value.
                v3 = 2 * groundGO[i1].transform.position - groundGO[i1].transform.Find("Center").gameObject.transform.position;
                v3.y = 0.5238315f;
                groundGO[i1].transform.position = v3;
                // Passing true keeps the world position and rotation just computed when the model
                // is placed under groundPole.
                groundGO[i1].transform.SetParent(groundPole.transform, true);
                break;

            case 3:
            case 19:
            case 35:
            case 53:
                v3.y = -0.7567421f;
                groundGO[i1] = Instantiate(proSoldat.transform.Find("Bip001").Find("Bip001 Pelvis").Find("Bip001 Spine").Find("Bip001 Spine1").Find("Bip001 Spine2").Find("Bip001 Spine3").Find("Bip001 Neck").Find("Bip001 R Clavicle").Find("Bip001 R UpperArm").Find("Bip001 R Forearm").Find("Bip001 R Hand").Find("Bip001 R Finger2").Find("Bip001 R Finger21").Find("Bip001 R Finger2Nub").Find("Arm2").gameObject, v3, Quaternion.identity);
                groundGO[i1].transform.localScale = Vector3.one;
                groundGO[i1].transform.Rotate(44.15f, rotY, -108.619f);
                v3 = 2 * groundGO[i1].transform.position - groundGO[i1].transform.Find("Center").gameObject.transform.position;
                v3.y = -0.7567421f;
                groundGO[i1].transform.position = v3;
                groundGO[i1].transform.SetParent(groundPole.transform, true);
                break;

            case 5:
            case 21:
            case 37:
            case 55:
                v3.y = 0.8305013f;
                groundGO[i1] = Instantiate(proSoldat.transform.Find("Bip001").Find("Bip001 Pelvis").Find("Bip001 Spine").Find("Bip001 Spine1").Find("Bip001 Spine2").Find("Bip001 Spine3").Find("Bip001 Neck").Find("Bip001 R Clavicle").Find("Bip001 R UpperArm").Find("Bip001 R Forearm").Find("Bip001 R Hand").Find("Bip001 R Finger2").Find("Bip001 R Finger21").Find("Bip001 R Finger2Nub").Find("Arm3").gameObject, v3, Quaternion.identity);
                groundGO[i1].transform.localScale = Vector3.one;
                groundGO[i1].transform.Rotate(-29.932f, rotY, 56.879f);
                v3 = 2 * groundGO[i1].transform.position - groundGO[i1].transform.Find("Center").gameObject.transform.position;
                v3.y = 0.8305013f;
                groundGO[i1].transform.position = v3;
                groundGO[i1].transform.SetParent(groundPole.transform, true);
                break;

            case 7:
            case 39:
                v3.y = 0.04104031f;
                groundGO[i1] = Instantiate(proSoldat.transform.Find("Bip001").Find("Bip001 Pelvis").Find("Bip001 Spine").Find("Bip001 Spine1").Find("Bip001 Spine2").Find("Bip001 Spine3").Find("Bip001 Neck").Find("Bip001 R Clavicle").Find("Bip001 R UpperArm").Find("Bip001 R Forearm").Find("Bip001 R Hand").Find("Bip001 R Finger2").Find("Bip001 R Finger21").Find("Bip001 R Finger2Nub").Find("Arm4").gameObject, v3, Quaternion.identity);
                groundGO[i1].transform.localScale = Vector3.one;
                groundGO[i1].transform.Rotate(122.977f, rotY, -10.45599f);
                v3 = 2 * groundGO[i1].transform.position - groundGO[i1].transform.Find("Center").gameObject.transform.position;
                v3.y = 0.04104031f;
                groundGO[i1].transform.position = v3;
                groundGO[i1].transform.SetParent(groundPole.transform, true);
                break;

            case 9:
            case 41:
                v3.y = 0.9251863f;
                groundGO[i1] = Instantiate(proSoldat.transform.Find("Bip001").Find("Bip001 Pelvis").Find("Bip001 Spine").Find("Bip001 Spine1").Find("Bip001 Spine2").Find("Bip001 Spine3").Find("Bip001 Neck").Find("Bip001 R Clavicle").Find("Bip001 R UpperArm").Find("Bip001 R Forearm").Find("Bip001 R Hand").Find("Bip001 R Finger2").Find("Bip001 R Finger21").Find("Bip001 R Finger2Nub").Find("Arm5").gameObject, v3, Quaternion.identity);
                groundGO[i1].transform.localScale = Vector3.one;
                groundGO[i1].transform.Rotate(-20.578f, rotY, -133.987f);
                v3 = 2 * groundGO[i1].transform.position - groundGO[i1].transform.Find("Center").gameObject.transform.position;
                v3.y = 0.9251863f;
                groundGO[i1].transform.position = v3;
                groundGO[i1].transform.SetParent(groundPole.transform, true);
                break;

            case 11:
                v3.y = 0.6093207f;
                groundGO[i1] = Instantiate(proSoldat.transform.Find("Bip001").Find("Bip001 Pelvis").Find("Bip001 Spine").Find("Bip001 Spine1").Find("Bip001 Spine2").Find("Bip001 Spine3").Find("Bip001 Neck").Find("Bip001 R Clavicle").Find("Bip001 R UpperArm").Find("Bip001 R Forearm").Find("Bip001 R Hand").Find("Bip001 R Finger2").Find("Bip001 R Finger21").Find("Bip001 R Finger2Nub").Find("Arm6").gameObject, v3, Quaternion.identity);
                groundGO[i1].transform.localScale = Vector3.one;
                groundGO[i1].transform.Rotate(-1.228f, rotY, 15.115f);
                v3 = 2 * groundGO[i1].transform.position - groundGO[i1].transform.Find("Center").gameObject.transform.position;
                v3.y = 0.6093207f;
                groundGO[i1].transform.position = v3;
                groundGO[i1].transform.SetParent(groundPole.transform, true);
                break;

            case 12:
                v3.y = -0.6214619f;
                groundGO[i1] = Instantiate(proSoldat.transform.Find("Bip001").Find("Bip001 Pelvis").Find("Bip001 Spine").Find("Bip001 Spine1").Find("Bip001 Spine2").Find("Bip001 Spine3").Find("Bip001 Neck").Find("Bip001 R Clavicle").Find("Bip001 R UpperArm").Find("Bip001 R Forearm").Find("Bip001 R Hand").Find("Bip001 R Finger2").Find("Bip001 R Finger21").Find("Bip001 R Finger2Nub").Find("Arm7").gameObject, v3, Quaternion.identity);
                groundGO[i1].transform.localScale = Vector3.one;
                groundGO[i1].transform.Rotate(-11.305f, rotY, -156.894f);
                v3 = 2 * groundGO[i1].transform.position - groundGO[i1].transform.Find("Center").gameObject.transform.position;
                v3.y = -0.6214619f;
                groundGO[i1].transform.position = v3;
                groundGO[i1].transform.SetParent(groundPole.transform, true);
                break;

            case 15:
            case 43:
                v3.y = 0.9251863f;
                groundGO[i1] = Instantiate(proSoldat.transform.Find("Bip001").Find("Bip001 Pelvis").Find("Bip001 Spine").Find("Bip001 Spine1").Find("Bip001 Spine2").Find("Bip001 Spine3").Find("Bip001 Neck").Find("Bip001 R Clavicle").Find("Bip001 R UpperArm").Find("Bip001 R Forearm").Find("Bip001 R Hand").Find("Bip001 R Finger2").Find("Bip001 R Finger21").Find("Bip001 R Finger2Nub").Find("Arm8").gameObject, v3, Quaternion.identity);
                groundGO[i1].transform.localScale = Vector3.one;
                groundGO[i1].transform.Rotate(-20.578f, rotY, -133.987f);
                v3 = 2 * groundGO[i1].transform.position - groundGO[i1].transform.Find("Center").gameObject.transform.position;
                v3.y = 0.9251863f;
                groundGO[i1].transform.position = v3;
                groundGO[i1].transform.SetParent(groundPole.transform, true);
                break;

            case 31:
                // Code 31 creates no model. The low byte of arm carries a side bit (128) and, in
                // its low 7 bits, the id of the soldier to reactivate.
                if (isNew)
                {
                    // This is the same side test used in setGround. For example, a low byte of
                    // 0x85 (133, side bit set) while no turn flag is set selects the human battle
                    // list. A low byte below 128 while either turn flag is set also selects that
                    // list.
                    if (((ground[i1].arm & 255) >= 128 && (state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) == 0) || ((ground[i1].arm & 255) < 128 && (state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) != 0))
                    {
                        // The loop has no break, so every human slot whose id matches in its low 7
                        // bits is reactivated.
                        for (int q = 0; q < maxSoldierBase; ++q)
                        {
                            if (soldierBattle[q].idBase != 0)
                            {
                                // Only the low 7 bits of idSoldier are compared, because that is
                                // all the arm word can carry.
                                if ((ground[i1].arm & 127) == (soldierBattle[q].idSoldier & 127))
                                {
                                    soldierBattle[q].GO.SetActive(true);
                                    // false keeps the soldier's local transform values when it is
                                    // placed under pole.
                                    soldierBattle[q].GO.transform.SetParent(pole.transform, false);
                                    soldierBattle[q].animator.speed = 1f;
                                    setAnim(soldierBattle[q], 2);
                                }
                            }
                        }
                    }
                    else
                    {
                        int q;

                        for (q = 0; q < maxSoldierBase; ++q)
                        {
                            if (soldierAlien[q].idBase != 0)
                            {
                                if ((ground[i1].arm & 127) == (soldierAlien[q].idSoldier & 127))
                                {
                                    soldierAlien[q].GO.SetActive(true);
                                    soldierAlien[q].GO.transform.SetParent(pole.transform, false);
                                    soldierAlien[q].animator.speed = 1f;
                                    setAnim(soldierAlien[q], 2);
                                }
                            }
                        }

                        // The loop above never breaks, so q always ends at maxSoldierBase. The
                        // neutral list is therefore searched after the alien list every time this
                        // branch runs.
                        if (q >= maxSoldierBase)
                        {
                            for (q = 0; q < 20; ++q)
                            {
                                if (soldierNeutral[q].idBase != 0)
                                {
                                    if ((ground[i1].arm & 127) == (soldierNeutral[q].idSoldier & 127))
                                    {
                                        soldierNeutral[q].GO.SetActive(true);
                                        soldierNeutral[q].GO.transform.SetParent(pole.transform, false);
                                        soldierNeutral[q].animator.speed = 1f;
                                        setAnim(soldierNeutral[q], 2);
                                    }
                                }
                            }
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Shows the ground menu when an infantry soldier stands within sqrt(2) units (in x and z) of
    /// any ground item. It shows the medic menu only if the soldier also holds a code 23 item and a
    /// nearby code 31 item belongs to the matching side. Vehicles and soldiers with nothing nearby
    /// get both menus hidden.
    /// </summary>
    void setGround(Soldier soldier)
    {
        // Only shield classes below BASE_ROBOT_1 can pick things up. Every other unit goes
        // straight to hiding both menus.
        if ((soldier.shield & 63) < BASE_ROBOT_1)
        {
            for (int i = 0; i < this.countGround; ++i)
            {
                // The squared distance is compared with 2. For example, a soldier at (10, 10) and
                // an item at posX 1100, posZ 1050 give 1 + 0.25 = 1.25, so the item counts as
                // near.
                if (Math.Pow(soldier.GO.transform.position.x - (ground[i].posX / 100f), 2) +
                    Math.Pow(soldier.GO.transform.position.z - (ground[i].posZ / 100f), 2) < 2)
                {
                    menuInBattleGround.SetActive(true);

                    // Inventory slots 3 to 11 are searched for weapon code 23. Slots 0 to 2 are
                    // never checked, and j reaching 12 means the soldier does not have one.
                    int j = 3;

                    for (; j < 12; ++j)
                    {
                        if ((soldier.arm[j] >> 8 & 63) == 23)
                        {
                            break;
                        }
                    }

                    if (j < 12)
                    {
                        // Checks whether the first nearby item is itself a code 31 item on the
                        // matching side.
                        if ((ground[i].arm >> 8 & 63) == 31)
                        {
                            if (((ground[i].arm & 255) < 128 && (this.state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) != 0) ||
                                ((ground[i].arm & 255) >= 128 && (this.state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) == 0))
                            {
                                menuInBattleMedi.SetActive(true);
                                return;
                            }
                        }

                        // The search continues after the first nearby item and looks only at later
                        // items that are also near and of code 31. A match in either place shows
                        // the medic menu and returns at once.
                        for (++i; i < this.countGround; ++i)
                        {
                            if (Math.Pow(soldier.GO.transform.position.x - (ground[i].posX / 100f), 2) +
                                Math.Pow(soldier.GO.transform.position.z - (ground[i].posZ / 100f), 2) < 2 &&
                                (ground[i].arm >> 8 & 63) == 31)
                            {
                                if (((ground[i].arm & 255) < 128 && (this.state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) != 0) ||
                                    ((ground[i].arm & 255) >= 128 && (this.state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) == 0))
                                {
                                    menuInBattleMedi.SetActive(true);
                                    return;
                                }
                            }
                        }

                        // No suitable code 31 item was found, but the ground menu shown earlier
                        // stays visible.
                        menuInBattleMedi.SetActive(false);
                    }
                    else
                    {
                        menuInBattleMedi.SetActive(false);
                    }

                    return;
                }
            }
        }

        // Reached for vehicles, and for infantry with no ground item in range.
        menuInBattleGround.SetActive(false);
        menuInBattleMedi.SetActive(false);
    }

    /// <summary>
    /// Reads one smoke entry into slot i1 and creates its effect from proSmoke, two units above the
    /// decoded position.
    /// </summary>
    void addSmoke(int i1)
    {
        Vector3 v3;

        // The read order is fixed: posX, posZ, then a one-byte time. Positions use the same
        // hundredths scaling as ground items.
        smoke[i1].posX = socketGet.getShort();
        smoke[i1].posZ = socketGet.getShort();
        smoke[i1].time = socketGet.getByte();
        v3.x = smoke[i1].posX / 100f;
        v3.y = 2f;
        v3.z = smoke[i1].posZ / 100f;
        smoke[i1].GO = Instantiate(proSmoke, v3, Quaternion.identity);
        smoke[i1].GO.transform.Rotate(-90f, 0f, 0f);
        smoke[i1].GO.transform.SetParent(pole.transform, true);
        smoke[i1].GO.SetActive(true);
        smoke[i1].GO.GetComponent<Collider>().enabled = false;
        // The collider is turned off so the smoke does not take part in collisions. The name
        // becomes the string "1000".
        smoke[i1].GO.name = string.Empty + 1000;
    }

    /// <summary>
    /// Moves the selection to the next occupied human battle slot whose health is below healthMax,
    /// wrapping past the last slot. It then updates the ground menus and keeps the camera at a
    /// fixed offset from that soldier.
    /// </summary>
    void nextSoldier()
    {
        // A negative nomSoldier means nothing is selected yet. Otherwise the soldier being left
        // gets its obstacle back.
        if (this.nomSoldier >= 0)
        {
            this.soldierBattle[this.nomSoldier].nMObstacle.enabled = true;
        }

        // At most maxSoldierBase steps are taken, so every slot, the starting one included, is
        // checked once. For example, with 5 slots and nomSoldier 3, slots 4, 0, 1, 2 and 3 are
        // checked in that order.
        for (int j = 0; j < maxSoldierBase; ++j)
        {
            this.nomSoldier++;

            if (this.nomSoldier >= maxSoldierBase)
            {
                this.nomSoldier = 0;
            }

            // If no slot qualifies, nomSoldier ends where it began (or on the last slot when it
            // started at -1). The ring, menu and weapon are left unchanged, but the ground menus
            // and camera below still use that slot.
            if (this.soldierBattle[this.nomSoldier].idBase != 0 && this.soldierBattle[this.nomSoldier].health < this.soldierBattle[this.nomSoldier].healthMax)
            {
                // The selected soldier's own obstacle is turned off while it is selected. It is
                // turned back on at the start of the next call.
                this.soldierBattle[this.nomSoldier].nMObstacle.enabled = false;
                setObstacle((this.soldierBattle[this.nomSoldier].shield & 63) < BASE_ROBOT_1);
                rings.transform.position = new Vector3(this.soldierBattle[this.nomSoldier].GO.transform.position.x, 0.03f,
                    this.soldierBattle[this.nomSoldier].GO.transform.position.z);
                rings.SetActive(true);
                showMenuInBattle();
                setArm(this.soldierBattle[this.nomSoldier]);
                break;
            }
        }

        // Called after setArm so the ground menus match the newly selected soldier.
        setGround(this.soldierBattle[this.nomSoldier]);
        camMain.transform.position = new Vector3(this.camMainBattleX + this.soldierBattle[this.nomSoldier].GO.transform.position.x,
                                                 this.camMainBattleY,
                                                 this.camMainBattleZ + this.soldierBattle[this.nomSoldier].GO.transform.position.z);
    }

    /// <summary>
    /// Picks the selection ring and the active weapon index nomArm. Vehicles, with shield over 16,
    /// use Ring1; infantry get Ring0, all eight weapon models hidden and then only the one matching
    /// arm[0] shown.
    /// </summary>
    void setArm(Soldier soldier)
    {
        // Units whose shield class is exactly BASE_ROBOT_1 fail this test and take the infantry
        // branch.
        if ((soldier.shield & 63) > BASE_ROBOT_1)
        {
            rings.transform.Find("Ring0").gameObject.SetActive(false);
            rings.transform.Find("Ring1").gameObject.SetActive(true);

            if ((soldier.shield & 63) == BASE_TANK_0_TRACK)
            {
                this.nomArm = 3;
            }
            else
            {
                this.nomArm = 7;
            }
        }
        else
        {
            rings.transform.Find("Ring0").gameObject.SetActive(true);
            rings.transform.Find("Ring1").gameObject.SetActive(false);

            for (int i = 0; i < 8; ++i)
            {
                soldier.GOArm[i].SetActive(false);
            }

            // The chosen index follows the same code groups as addGround's models, so index n
            // matches the model Arm(n+1).
            switch (soldier.arm[0] >> 8 & 63)
            {
                // Code 0 leaves all weapon models hidden and nomArm unchanged.
                case 0:
                    break;

                case 1:
                case 17:
                case 33:
                case 51:
                    this.nomArm = 0;
                    soldier.GOArm[this.nomArm].SetActive(true);
                    break;

                case 3:
                case 19:
                case 35:
                case 53:
                    this.nomArm = 1;
                    soldier.GOArm[this.nomArm].SetActive(true);
                    break;

                case 5:
                case 21:
                case 37:
                case 55:
                    this.nomArm = 2;
                    soldier.GOArm[this.nomArm].SetActive(true);
                    break;

                case 7:
                case 39:
                    this.nomArm = 3;
                    soldier.GOArm[this.nomArm].SetActive(true);
                    break;

                case 9:
                case 41:
                    this.nomArm = 4;
                    soldier.GOArm[this.nomArm].SetActive(true);
                    break;

                case 11:
                    this.nomArm = 5;
                    soldier.GOArm[this.nomArm].SetActive(true);
                    break;

                case 12:
                    this.nomArm = 6;
                    soldier.GOArm[this.nomArm].SetActive(true);
                    break;

                case 15:
                case 43:
                    this.nomArm = 7;
                    soldier.GOArm[this.nomArm].SetActive(true);
                    break;

                // An unlisted code shows the model at the nomArm left over from the previous
                // selection.
                default:
                    soldier.GOArm[this.nomArm].SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Sets the animator's integer "state" to a weapon block plus the requested state. Inside this
    /// method, state means the parameter, not the turn-flag field. Vehicles, with shield class
    /// above BASE_ROBOT_1, are not changed.
    /// </summary>
    void setAnim(Soldier soldier, int state)
    {
        if ((soldier.shield & 63) > BASE_ROBOT_1)
        {
            return;
        }

        // State 99 always maps to 799, whatever weapon is held.
        if (state == 99)
        {
            soldier.animator.SetInteger("state", 799);
            return;
        }

        // Each weapon group adds its own hundred. For example, code 35 with state 2 gives 202.
        // Codes 9, 15, 41 and 43 share the 500 block, even though setArm gives them two different
        // models.
        switch (soldier.arm[0] >> 8 & 63)
        {
            // Unarmed soldiers use the raw state. Codes that are not listed set nothing, so the
            // animator keeps its previous value.
            case 0:
                soldier.animator.SetInteger("state", state);
                break;

            case 1:
            case 17:
            case 33:
            case 51:
                soldier.animator.SetInteger("state", 100 + state);
                break;

            case 3:
            case 19:
            case 35:
            case 53:
                soldier.animator.SetInteger("state", 200 + state);
                break;

            case 5:
            case 21:
            case 37:
            case 55:
                soldier.animator.SetInteger("state", 300 + state);
                break;

            case 7:
            case 39:
                soldier.animator.SetInteger("state", 400 + state);
                break;

            case 9:
            case 15:
            case 41:
            case 43:
                soldier.animator.SetInteger("state", 500 + state);
                break;

            case 11:
                soldier.animator.SetInteger("state", 600 + state);
                break;

            case 12:
                soldier.animator.SetInteger("state", 700 + state);
                break;
        }
    }
}
