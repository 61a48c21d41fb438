/*
 * Sets up the battlefield scene for the base bases[nomBase]; the value of state decides which
 * sides get positions and in what order. Random spots are stored as shorts in hundredths of a
 * world unit. Such a spot is kept only if it stays 2 units away from units already placed on that
 * side, and a downward capsule cast from above it first meets the collider named "Pole". Scene
 * objects are then created for every slot with a nonzero idBase: proSoldat for kinds below
 * BASE_ROBOT_1, the proTank prefabs for tank kinds. Each object is parented to pole, with its
 * NavMeshAgent off and its NavMeshObstacle on. When new positions were drawn, sendBattleInit (or,
 * for tip 4, a message or sendBattleBreak) follows, and a shared tail calls setStep, selects the
 * acting unit of each side and moves the camera, rings and menus to it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine.Advertisements;
using System;

public partial class TalbeVan : MonoBehaviour {

    /// <summary>
    /// Returns true when the whole setup ran, and false as soon as anything inside throws. Callers
    /// learn nothing else about failure, so objects instantiated before the throw remain in the
    /// scene and positions already written stay written.
    /// </summary>
    private bool setBattle() {
        // Any exception ends the setup here. Examples are a null hit.collider when a cast meets
        // nothing, a Find that returns null for a missing child, or an index beyond an array. All
        // of these turn into a false result.
        try {
            // States not listed below skip all placement and instantiation and go straight to the
            // common tail after the switch, which calls setStep and selects soldiers.
            switch (state) {
            // These three states share one path: soldierBattle first, then soldierAlien, then
            // (only for TURN_NEUTRAL) soldierNeutral are placed if needed and instantiated.
            case TURN_ALIEN:
            case WIN_STEP:
            case TURN_NEUTRAL:
            // rb records whether any positions were produced in this call. Only then is
            // sendBattleInit or its tip 4 alternative invoked near the end of this case.
            bool rb = false;
            // For any base type other than 4, the whole soldierBattle side is placed at once
            // around buildings2[0]. Type 4 instead places each unit separately in an area shifted
            // along X.
            if (bases[nomBase].tip != 4) {
                // A position of exactly (0, 0) in slot 0 is taken to mean the side has never been
                // placed. Positions already stored are reused, so repeated calls keep units where
                // they were.
                if (soldierBattle[0].posX == 0 && soldierBattle[0].posZ == 0) {
                    // Random placement is used unless helpI is nonzero while state is TURN_ALIEN.
                    // In that case the fixed layout in the else branch is used instead.
                    if (helpI == 0 || state != TURN_ALIEN) {
                        // Every slot up to maxSoldierBase is visited, and slots whose idBase is 0
                        // are treated as empty and left untouched.
                        for (int i = 0; i < maxSoldierBase; i++) {
                            if (soldierBattle[i].idBase == 0) continue;
                            // Draws candidates until one passes both the spacing test and the
                            // ground cast. No attempt limit exists, so the loop ends only when an
                            // acceptable spot turns up.
                            while (true) {
                                // rnd.Next(-1400, 1401) includes both ends, so each axis lands
                                // within ±14 world units of buildings2[0]. Example: a building at
                                // posX 500 gives X between -900 and 1900 hundredths, i.e. -9 to 19
                                // units.
                                soldierBattle[i].posX = (short)(bases[nomBase].buildings2[0].posX + rnd.Next(-1400, 1401));
                                soldierBattle[i].posZ = (short)(bases[nomBase].buildings2[0].posZ + rnd.Next(-1400, 1401));
                                int j;
                                // Rejects the candidate if it lies within 2 world units of any
                                // lower slot; squared distances in hundredths are compared with
                                // 40000 = 200². Example: (100, 0) against (250, 100) gives 150² +
                                // 100² = 32500 < 40000, so a new spot is drawn. Lower slots are
                                // compared even when their idBase is 0.
                                for (j = 0; j < i; j++) {
                                    if (Math.Pow(soldierBattle[i].posX - soldierBattle[j].posX, 2) + Math.Pow(soldierBattle[i].posZ - soldierBattle[j].posZ, 2) < 40000)
                                        break;
                                }
                                // The inner loop only stops early on a clash, so j < i means some
                                // earlier unit was too close and the candidate is discarded.
                                if (j < i) continue;
                                // Converts hundredths to world units and starts the probe 10 units
                                // above the ground plane. Example: posX 1250 becomes X 12.5.
                                Vector3 v = new Vector3(soldierBattle[i].posX / 100f, 10, soldierBattle[i].posZ / 100f);
                                // With identical start and end points, CapsuleCast sweeps a sphere
                                // of radius 0.55 straight down for up to 100 units. The mask -1
                                // covers all layers, triggers are included, and the first contact
                                // is written into the hit field.
                                Physics.CapsuleCast(v, v, 0.55f, Vector3.down, out hit, 100f, -1, QueryTriggerInteraction.Collide);
                                // The spot is kept only if the first thing met is the collider
                                // named "Pole", so any other collider above it, trigger volumes
                                // included, forces a redraw. If nothing is hit, hit.collider is
                                // null and the resulting exception makes setBattle return false.
                                if (hit.collider.name == "Pole") break;
                            }
                            // Facing is stored in hundredths of a degree; the upper bound of
                            // rnd.Next is exclusive, so angles run from -180.00 to 179.99 degrees.
                            soldierBattle[i].posRY = (short)rnd.Next(-18000, 18000);
                        }
                    } else {
                        // The fixed layout puts slot 0 at 14 world units below buildings2[0] on
                        // both X and Z. Example: a building at (500, 800) gives (-900, -600)
                        // hundredths.
                        soldierBattle[0].posX = (short)(bases[nomBase].buildings2[0].posX - 14 * 100);
                        soldierBattle[0].posZ = (short)(bases[nomBase].buildings2[0].posZ - 14 * 100);
                        soldierBattle[0].posRY = (short)rnd.Next(-18000, 18000);

                        // Slots 1 to 3 get absolute positions that do not depend on the base.
                        // Example: (-2900, -1300) is X -29, Z -13 in world units, and posRY -300
                        // faces -3 degrees. These slots are written whatever their idBase holds.
                        soldierBattle[1].posX = -2900;
                        soldierBattle[1].posZ = -1300;
                        soldierBattle[1].posRY = -300;

                        soldierBattle[2].posX = -2000;
                        soldierBattle[2].posZ = -3200;
                        soldierBattle[2].posRY = (short)rnd.Next(-18000, 18000);

                        soldierBattle[3].posX = -2000;
                        soldierBattle[3].posZ = -3500;
                        soldierBattle[3].posRY = (short)rnd.Next(-18000, 18000);

                        // The text shown comes from constString[140]; the two zero arguments go to
                        // showMessage unchanged.
                        showMessage(constString[140], 0, 0);
                    }
                }
                // Set for every base other than type 4, even when slot 0 already had a position
                // and nothing was drawn, so this path always reaches sendBattleInit further down.
                rb = true;
            } else {
                // For base type 4, each occupied unit is checked on its own, and only the units
                // that are still at (0, 0) receive a new spot.
                for (int i = 0; i < maxSoldierBase; i++) {
                    if (soldierBattle[i].idBase == 0) continue;
                    // Because this test is per unit, units placed in an earlier call keep their
                    // spots, and rb becomes true only if at least one unit was placed now.
                    if (soldierBattle[i].posX == 0 && soldierBattle[i].posZ == 0) {
                        while (true) {
                            // tip is used as a 1-based index into baseSize. X is centred on 20000
                            // (200 world units), and Z on 0, each spanning ±baseSize*100
                            // hundredths. Example: a size of 30 gives X 17000..23000 and Z
                            // -3000..3000, i.e. 170..230 and -30..30 units.
                            soldierBattle[i].posX = (short)(20000 + rnd.Next(-baseSize[bases[nomBase].tip - 1] * 100, baseSize[bases[nomBase].tip - 1] * 100 + 1));
                            soldierBattle[i].posZ = (short)rnd.Next(-baseSize[bases[nomBase].tip - 1] * 100, baseSize[bases[nomBase].tip - 1] * 100 + 1);
                            int j;
                            // Same 2-unit spacing rule as above, applied against all lower slots
                            // on this side.
                            for (j = 0; j < i; j++) {
                                if (Math.Pow(soldierBattle[i].posX - soldierBattle[j].posX, 2) + Math.Pow(soldierBattle[i].posZ - soldierBattle[j].posZ, 2) < 40000)
                                    break;
                            }
                            if (j < i) continue;
                            Vector3 v = new Vector3(soldierBattle[i].posX / 100f, 10, soldierBattle[i].posZ / 100f);
                            // Kinds below BASE_ROBOT_1 are probed with the 0.55 radius used for
                            // soldiers. Larger kinds use 1.25, so they need a wider clear area
                            // whose first contact is still "Pole".
                            if ((soldierBattle[i].shield & 63) < BASE_ROBOT_1) {
                                Physics.CapsuleCast(v, v, 0.55f, Vector3.down, out hit, 100f, -1, QueryTriggerInteraction.Collide);
                            } else {
                                Physics.CapsuleCast(v, v, 1.25f, Vector3.down, out hit, 100f, -1, QueryTriggerInteraction.Collide);
                            }
                            if (hit.collider.name == "Pole") break;
                        }
                        // Only units placed in this branch get a fresh random facing; untouched
                        // units keep their stored posRY.
                        soldierBattle[i].posRY = (short)rnd.Next(-18000, 18000);
                        rb = true;
                    }
                }
            }
            // Creates the scene objects for soldierBattle. This loop runs whether or not positions
            // were drawn above, so stored positions from earlier calls are rebuilt here as well.
            for (int i = 0; i < maxSoldierBase; i++) {
                if (soldierBattle[i].idBase == 0) continue;
                // The low six bits of shield hold the unit kind; values below BASE_ROBOT_1 are
                // built from proSoldat, and the rest go to the tank prefabs in the else branch.
                if ((soldierBattle[i].shield & 63) < BASE_ROBOT_1) {
                    // The prefab is spawned at the origin and moved only after the navigation
                    // components are switched off.
                    soldierBattle[i].GO = Instantiate(proSoldat, Vector3.zero, Quaternion.identity);
                    soldierBattle[i].nMAgent = soldierBattle[i].GO.GetComponent<NavMeshAgent>();
                    // With the agent disabled, setting transform.position below is not pulled back
                    // onto the navmesh. The obstacle is also off until the unit stands at its
                    // final spot.
                    soldierBattle[i].nMAgent.enabled = false;
                    soldierBattle[i].nMObstacle = soldierBattle[i].GO.GetComponent<NavMeshObstacle>();
                    soldierBattle[i].nMObstacle.enabled = false;

                    // Walks the rig hierarchy from Bip001 down to the finger node to reach the
                    // eight children Arm1..Arm8. All eight are hidden here so that setArm can
                    // later enable the right one. A missing node makes Find return null and aborts
                    // setup.
                    for (int j = 0; j < 8; j++) {
                        soldierBattle[i].GOArm[j] = soldierBattle[i].GO.transform.Find("Bip001").Find("Bip001 Pelvis").Find("Bip001 Spine").Find("Bip001 Spine1").Find("Bip001 Spine2").
                            Find("Bip001 Spine3").Find("Bip001 Neck").Find("Bip001 R Clavicle").Find("Bip001 R UpperArm").Find("Bip001 R Forearm").
                            Find("Bip001 R Hand").Find("Bip001 R Finger2").Find("Bip001 R Finger21").Find("Bip001 R Finger2Nub").Find("Arm" + (j + 1)).gameObject;
                        soldierBattle[i].GOArm[j].SetActive(false);
                    }

                    // Stores the child named "GameObject" of Arm1..Arm5 in GOArmX[0..4] and that
                    // of Arm8 in GOArmX[7]. Slots 5 and 6 are not filled here.
                    for (int j = 0; j < 5; j++) {
                        soldierBattle[i].GOArmX[j] = soldierBattle[i].GOArm[j].transform.Find("GameObject").gameObject;
                    }
                    soldierBattle[i].GOArmX[7] = soldierBattle[i].GOArm[7].transform.Find("GameObject").gameObject;

                    // Names the object 1000 + slot index, for example "1003" for soldierBattle[3].
                    // Soldier aliens use 1100 + index and civilians 1050 + index.
                    soldierBattle[i].GO.name = "" + (1000 + i);
                    // Passing false keeps the prefab's local transform under pole. The world
                    // position and rotation are then set explicitly right after.
                    soldierBattle[i].GO.transform.SetParent(pole.transform, false);
                    // Units always stand at height 0; only X and Z come from the stored
                    // hundredths.
                    soldierBattle[i].GO.transform.position = new Vector3(soldierBattle[i].posX / 100f, 0, soldierBattle[i].posZ / 100f);
                    // Rotate adds to the prefab's own rotation about Y. Example: posRY -300 turns
                    // the unit by -3 degrees.
                    soldierBattle[i].GO.transform.Rotate(0, soldierBattle[i].posRY / 100f, 0);
                    // The obstacle is switched on only after the unit stands at its final
                    // position, so the navmesh carves around the right spot.
                    soldierBattle[i].nMObstacle.enabled = true;
                    // The Animator is cached for setAnim. Tank objects skip this step.
                    soldierBattle[i].animator = soldierBattle[i].GO.GetComponent<Animator>();
                    // Only kinds 0, 13 and 14 receive a material from matSoldier row 0; other
                    // soldier kinds keep whatever the prefab's Body renderer already has.
                    switch (soldierBattle[i].shield & 63) {
                    case 0:
                        soldierBattle[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matSoldier[0, (soldierBattle[i].shield & 63)];
                        break;
                    case 13:
                    case 14:
                        // Kinds 13 and 14 map to columns 1 and 2 of matSoldier, next to kind 0 in
                        // column 0.
                        soldierBattle[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matSoldier[0, (soldierBattle[i].shield & 63) - 12];
                        break;
                    }
                    // Units whose health has reached healthMax take this branch. The selection
                    // after the switch also skips them, since it looks for the first unit with
                    // health below healthMax.
                    if (soldierBattle[i].health >= soldierBattle[i].healthMax) {
                        // The CapsuleCollider is removed from such a unit, so later physics
                        // queries no longer see it.
                        Destroy(soldierBattle[i].GO.GetComponent<CapsuleCollider>());
                        setArm(soldierBattle[i]);
                        // Animation state 3 is set directly rather than through a named constant;
                        // the else branch uses STOP.
                        setAnim(soldierBattle[i], 3);
                        // Hides this unit if any arm[1] or arm[2] entry on either side equals 7936
                        // + the low byte of idSoldier + 128. Example: idSoldier low byte 5 gives
                        // 8069. Alien units compare without the +128, so the two sides never match
                        // the same value.
                        for (int j = 0; j < maxSoldierBase; j++) {
                            for (int k = 1; k < 3; k++) if (soldierBattle[j].arm[k] == 7936 + (soldierBattle[i].idSoldier & 0xFF) + 128 || soldierAlien[j].arm[k] == 7936 + (soldierBattle[i].idSoldier & 0xFF) + 128) {
                                    soldierBattle[i].GO.SetActive(false);
                                }
                        }
                    } else {
                        // Units still below healthMax get their arm set and the STOP animation,
                        // and they keep their CapsuleCollider.
                        setArm(soldierBattle[i]);
                        setAnim(soldierBattle[i], STOP);
                    }
                } else {
                    // Three tank kinds share proTank[0] and three share proTank[1]. A robot kind
                    // outside these six cases instantiates nothing, and GO keeps its previous
                    // value.
                    switch (soldierBattle[i].shield & 63) {
                    case BASE_TANK_0_TRACK:
                    case BASE_TANK_2_TRACK:
                    case BASE_TANK_4_TRACK:
                        soldierBattle[i].GO = Instantiate(proTank[0], Vector3.zero, Quaternion.identity);
                        break;
                    case BASE_TANK_0_SIDE:
                    case BASE_TANK_2_SIDE:
                    case BASE_TANK_4_SIDE:
                        soldierBattle[i].GO = Instantiate(proTank[1], Vector3.zero, Quaternion.identity);
                        break;
                    }
                    // Tanks follow the same rule as soldiers: navigation components off while the
                    // object is moved into place.
                    soldierBattle[i].nMAgent = soldierBattle[i].GO.GetComponent<NavMeshAgent>();
                    soldierBattle[i].nMAgent.enabled = false;
                    soldierBattle[i].nMObstacle = soldierBattle[i].GO.GetComponent<NavMeshObstacle>();
                    soldierBattle[i].nMObstacle.enabled = false;
                    // BASE_TANK_0_TRACK stores its "GameObject" child in GOArmX[3], while every
                    // other tank kind uses GOArmX[7]. Code reading these slots must follow the
                    // same split.
                    if ((soldierBattle[i].shield & 63) == BASE_TANK_0_TRACK) {
                        soldierBattle[i].GOArmX[3] = soldierBattle[i].GO.transform.Find("GameObject").gameObject;
                    } else {
                        soldierBattle[i].GOArmX[7] = soldierBattle[i].GO.transform.Find("GameObject").gameObject;
                    }
                    soldierBattle[i].GO.name = "" + (1000 + i);
                    soldierBattle[i].GO.transform.SetParent(pole.transform, false);
                    soldierBattle[i].GO.transform.position = new Vector3(soldierBattle[i].posX / 100f, 0, soldierBattle[i].posZ / 100f);
                    soldierBattle[i].GO.transform.Rotate(0, soldierBattle[i].posRY / 100f, 0);
                    soldierBattle[i].nMObstacle.enabled = true;
                    // matTank row 0 is used for this side, with column 0 for the proTank[0] kinds
                    // and column 1 for the proTank[1] kinds.
                    switch (soldierBattle[i].shield & 63) {
                    case BASE_TANK_0_TRACK:
                    case BASE_TANK_2_TRACK:
                    case BASE_TANK_4_TRACK:
                        soldierBattle[i].GO.GetComponent<MeshRenderer>().material = matTank[0, 0];
                        break;
                    case BASE_TANK_0_SIDE:
                    case BASE_TANK_2_SIDE:
                    case BASE_TANK_4_SIDE:
                        soldierBattle[i].GO.GetComponent<MeshRenderer>().material = matTank[0, 1];
                        break;
                    }
                    // GOArmX[0] of a tank always holds its "FireMobile" child. It is hidden while
                    // health is below healthMax and left as the prefab has it otherwise, which is
                    // the reverse of the soldier test above.
                    soldierBattle[i].GOArmX[0] = soldierBattle[i].GO.transform.Find("FireMobile").gameObject;
                    if (soldierBattle[i].health < soldierBattle[i].healthMax) {
                        soldierBattle[i].GOArmX[0].SetActive(false);
                    }
                }
            }
            // The alien side is placed only when soldierAlien[0] is still at (0, 0). Otherwise the
            // stored positions are reused by the instantiation loop that follows.
            if (soldierAlien[0].posX == 0 && soldierAlien[0].posZ == 0) {
                // With helpI at 0 positions are drawn at random; any other value selects the fixed
                // four-unit layout in the else branch.
                if (helpI == 0) {
                    for (int i = 0; i < maxSoldierBase; i++) {
                        if (soldierAlien[i].idBase == 0) continue;
                        while (true) {
                            // Both axes span ±baseSize[tip - 1]*100 hundredths around the origin.
                            // Example: a size of 40 gives -4000..4000, i.e. -40..40 world units.
                            soldierAlien[i].posX = (short)rnd.Next(-baseSize[bases[nomBase].tip - 1] * 100, baseSize[bases[nomBase].tip - 1] * 100 + 1);
                            soldierAlien[i].posZ = (short)rnd.Next(-baseSize[bases[nomBase].tip - 1] * 100, baseSize[bases[nomBase].tip - 1] * 100 + 1);
                            // The two base types use different exclusion rules. Other types keep
                            // aliens out of a box around buildings2[0], while type 4 shifts the
                            // aliens into the same X area used for soldierBattle.
                            if (bases[nomBase].tip != 4) {
                                // Rejects any spot closer than 30 world units to buildings2[0] on
                                // both axes at once. Example: a building at (0, 0) rejects (2000,
                                // -2500) but accepts (3100, 0).
                                if (Math.Abs(soldierAlien[i].posX - bases[nomBase].buildings2[0].posX) < 3000 &&
                                    Math.Abs(soldierAlien[i].posZ - bases[nomBase].buildings2[0].posZ) < 3000) continue;
                            } else {
                                // Moves the candidate by 200 world units along X, into the area
                                // where the type 4 soldierBattle units were placed.
                                soldierAlien[i].posX = (short)(soldierAlien[i].posX + 20000);
                                int j;
                                // Keeps the alien at least 2 world units from every occupied
                                // soldierBattle unit, using the same squared-hundredths test
                                // against 40000.
                                for (j = 0; j < maxSoldierBase; j++) {
                                    if (soldierBattle[j].idBase == 0) continue;
                                    if (Math.Pow(soldierAlien[i].posX - soldierBattle[j].posX, 2) + Math.Pow(soldierAlien[i].posZ - soldierBattle[j].posZ, 2) < 40000)
                                        break;
                                }
                                // Leaving the loop before maxSoldierBase means a soldierBattle
                                // unit was too close, so a new spot is drawn.
                                if (j < maxSoldierBase) continue;
                            }
                            int k;
                            // Also keeps 2 units from lower alien slots; k is then reused by the
                            // building test below.
                            for (k = 0; k < i; k++) {
                                if (Math.Pow(soldierAlien[i].posX - soldierAlien[k].posX, 2) + Math.Pow(soldierAlien[i].posZ - soldierAlien[k].posZ, 2) < 40000)
                                    break;
                            }
                            if (k < i) continue;
                            if (bases[nomBase].tip != 4) {
                                // Only kinds above BASE_ROBOT_1, on bases other than type 4, must
                                // also clear every building in bases[nomBase].buildings.
                                if ((soldierAlien[i].shield & 63) > BASE_ROBOT_1) {
                                    for (k = 0; k < bases[nomBase].countBuildings; k++) {
                                        // A building blocks the spot when both |dX| and |dZ| are
                                        // under 500, i.e. inside a 5-unit half-width box. Example:
                                        // a building at (1000, 1000) blocks (1400, 700) but not
                                        // (1600, 700).
                                        if (Math.Abs(soldierAlien[i].posX - bases[nomBase].buildings[k].posX) < 500 &&
                                            Math.Abs(soldierAlien[i].posZ - bases[nomBase].buildings[k].posZ) < 500)
                                            break;
                                    }
                                    // countBuildings limits the scan, so only the first
                                    // countBuildings entries of buildings are checked.
                                    if (k < bases[nomBase].countBuildings) continue;
                                }
                            }
                            // The ground probe starts at height 10, with the radius chosen from
                            // the unit kind as for soldierBattle.
                            Vector3 v = new Vector3(soldierAlien[i].posX / 100f, 10, soldierAlien[i].posZ / 100f);
                            if ((soldierAlien[i].shield & 63) < BASE_ROBOT_1) {
                                Physics.CapsuleCast(v, v, 0.55f, Vector3.down, out hit, 100f, -1, QueryTriggerInteraction.Collide);
                            } else {
                                Physics.CapsuleCast(v, v, 1.25f, Vector3.down, out hit, 100f, -1, QueryTriggerInteraction.Collide);
                            }
                            // Only a first contact named "Pole" accepts the spot. A cast that hits
                            // nothing throws through the null collider and returns false.
                            if (hit.collider.name == "Pole") break;
                        }
                        // Each randomly placed alien gets a facing between -180.00 and 179.99
                        // degrees.
                        soldierAlien[i].posRY = (short)rnd.Next(-18000, 18000);
                    }
                } else {
                    // The fixed alien layout uses absolute positions. Example: (-3250, 1200) is X
                    // -32.5, Z 12 in world units. Slots 0 to 3 are written whatever their idBase
                    // holds.
                    soldierAlien[0].posX = -3250;
                    soldierAlien[0].posZ = 1200;
                    soldierAlien[0].posRY = (short)rnd.Next(-18000, 18000);

                    soldierAlien[1].posX = 2500;
                    soldierAlien[1].posZ = 700;
                    soldierAlien[1].posRY = (short)rnd.Next(-18000, 18000);

                    soldierAlien[2].posX = 0;
                    soldierAlien[2].posZ = -4350;
                    soldierAlien[2].posRY = (short)rnd.Next(-18000, 18000);

                    soldierAlien[3].posX = 3800;
                    soldierAlien[3].posZ = 3300;
                    soldierAlien[3].posRY = (short)rnd.Next(-18000, 18000);
                }
                // This is set after either layout, so drawing the alien side alone is enough to
                // trigger the follow-up calls below.
                rb = true;
            }
            // Builds alien objects the same way as soldierBattle, but with row 1 of matSoldier and
            // matTank.
            for (int i = 0; i < maxSoldierBase; i++) {
                if (soldierAlien[i].idBase == 0) continue;
                if ((soldierAlien[i].shield & 63) < BASE_ROBOT_1) {
                    soldierAlien[i].GO = Instantiate(proSoldat, Vector3.zero, Quaternion.identity);
                    soldierAlien[i].nMAgent = soldierAlien[i].GO.GetComponent<NavMeshAgent>();
                    soldierAlien[i].nMAgent.enabled = false;
                    soldierAlien[i].nMObstacle = soldierAlien[i].GO.GetComponent<NavMeshObstacle>();
                    soldierAlien[i].nMObstacle.enabled = false;

                    for (int j = 0; j < 8; j++) {
                        soldierAlien[i].GOArm[j] = soldierAlien[i].GO.transform.Find("Bip001").Find("Bip001 Pelvis").Find("Bip001 Spine").Find("Bip001 Spine1").Find("Bip001 Spine2").
                            Find("Bip001 Spine3").Find("Bip001 Neck").Find("Bip001 R Clavicle").Find("Bip001 R UpperArm").Find("Bip001 R Forearm").
                            Find("Bip001 R Hand").Find("Bip001 R Finger2").Find("Bip001 R Finger21").Find("Bip001 R Finger2Nub").Find("Arm" + (j + 1)).gameObject;
                        soldierAlien[i].GOArm[j].SetActive(false);
                    }

                    for (int j = 0; j < 5; j++) {
                        soldierAlien[i].GOArmX[j] = soldierAlien[i].GOArm[j].transform.Find("GameObject").gameObject;
                    }
                    soldierAlien[i].GOArmX[7] = soldierAlien[i].GOArm[7].transform.Find("GameObject").gameObject;

                    // Alien soldiers are named 1100 + index, for example "1102" for slot 2.
                    soldierAlien[i].GO.name = "" + (1100 + i);
                    soldierAlien[i].GO.transform.SetParent(pole.transform, false);
                    soldierAlien[i].GO.transform.position = new Vector3(soldierAlien[i].posX / 100f, 0, soldierAlien[i].posZ / 100f);
                    soldierAlien[i].GO.transform.Rotate(0, soldierAlien[i].posRY / 100f, 0);
                    soldierAlien[i].nMObstacle.enabled = true;
                    soldierAlien[i].animator = soldierAlien[i].GO.GetComponent<Animator>();
                    switch (soldierAlien[i].shield & 63) {
                    case 0:
                        // matSoldier row 1 supplies alien materials for kind 0, and kinds 13 and
                        // 14 use columns 1 and 2.
                        soldierAlien[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matSoldier[1, (soldierAlien[i].shield & 63)];
                        break;
                    case 13:
                    case 14:
                        soldierAlien[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matSoldier[1, (soldierAlien[i].shield & 63) - 12];
                        break;
                    }
                    if (soldierAlien[i].health >= soldierAlien[i].healthMax) {
                        Destroy(soldierAlien[i].GO.GetComponent<CapsuleCollider>());
                        setArm(soldierAlien[i]);
                        setAnim(soldierAlien[i], 3);
                        for (int j = 0; j < maxSoldierBase; j++) {
                            // For aliens the arm code tested is 7936 plus the low byte of
                            // idSoldier, without the +128 used for soldierBattle. Example: low
                            // byte 5 gives 7941.
                            for (int k = 1; k < 3; k++) if (soldierBattle[j].arm[k] == 7936 + (soldierAlien[i].idSoldier & 0xFF) || soldierAlien[j].arm[k] == 7936 + (soldierAlien[i].idSoldier & 0xFF)) {
                                    soldierAlien[i].GO.SetActive(false);
                                }
                        }
                    } else {
                        setArm(soldierAlien[i]);
                        setAnim(soldierAlien[i], STOP);
                    }
                } else {
                    switch (soldierAlien[i].shield & 63) {
                    case BASE_TANK_0_TRACK:
                    case BASE_TANK_2_TRACK:
                    case BASE_TANK_4_TRACK:
                        soldierAlien[i].GO = Instantiate(proTank[0], Vector3.zero, Quaternion.identity);
                        break;
                    case BASE_TANK_0_SIDE:
                    case BASE_TANK_2_SIDE:
                    case BASE_TANK_4_SIDE:
                        soldierAlien[i].GO = Instantiate(proTank[1], Vector3.zero, Quaternion.identity);
                        break;
                    }
                    soldierAlien[i].nMAgent = soldierAlien[i].GO.GetComponent<NavMeshAgent>();
                    soldierAlien[i].nMAgent.enabled = false;
                    soldierAlien[i].nMObstacle = soldierAlien[i].GO.GetComponent<NavMeshObstacle>();
                    soldierAlien[i].nMObstacle.enabled = false;
                    if ((soldierAlien[i].shield & 63) == BASE_TANK_0_TRACK) {
                        soldierAlien[i].GOArmX[3] = soldierAlien[i].GO.transform.Find("GameObject").gameObject;
                    } else {
                        soldierAlien[i].GOArmX[7] = soldierAlien[i].GO.transform.Find("GameObject").gameObject;
                    }
                    soldierAlien[i].GO.name = "" + (1000 + i);
                    soldierAlien[i].GO.transform.SetParent(pole.transform, false);
                    soldierAlien[i].GO.transform.position = new Vector3(soldierAlien[i].posX / 100f, 0, soldierAlien[i].posZ / 100f);
                    soldierAlien[i].GO.transform.Rotate(0, soldierAlien[i].posRY / 100f, 0);
                    soldierAlien[i].nMObstacle.enabled = true;
                    switch (soldierAlien[i].shield & 63) {
                    case BASE_TANK_0_TRACK:
                    case BASE_TANK_2_TRACK:
                    case BASE_TANK_4_TRACK:
                        // Alien tanks use matTank row 1, with column 0 or 1 chosen by prefab
                        // family.
                        soldierAlien[i].GO.GetComponent<MeshRenderer>().material = matTank[1, 0];
                        break;
                    case BASE_TANK_0_SIDE:
                    case BASE_TANK_2_SIDE:
                    case BASE_TANK_4_SIDE:
                        soldierAlien[i].GO.GetComponent<MeshRenderer>().material = matTank[1, 1];
                        break;
                    }
                    soldierAlien[i].GOArmX[0] = soldierAlien[i].GO.transform.Find("FireMobile").gameObject;
                    if (soldierAlien[i].health < soldierAlien[i].healthMax) {
                        soldierAlien[i].GOArmX[0].SetActive(false);
                    }
                }
            }
            // Civilians exist only in TURN_NEUTRAL, and they are placed and instantiated after
            // both armed sides, so spacing can be checked against them.
            if (state == TURN_NEUTRAL) {
                // As with the other sides, a zero position in slot 0 means the group has not been
                // placed yet.
                if (soldierNeutral[0].posX == 0 && soldierNeutral[0].posZ == 0) {
                    // This group has a fixed 20 slots rather than maxSoldierBase entries.
                    for (int i = 0; i < 20; i++) {
                        if (soldierNeutral[i].idBase == 0) continue;
                        while (true) {
                            // Civilians are drawn over the same square as the aliens,
                            // ±baseSize[tip - 1]*100 hundredths around the origin.
                            soldierNeutral[i].posX = (short)rnd.Next(-baseSize[bases[nomBase].tip - 1] * 100, baseSize[bases[nomBase].tip - 1] * 100 + 1);
                            soldierNeutral[i].posZ = (short)rnd.Next(-baseSize[bases[nomBase].tip - 1] * 100, baseSize[bases[nomBase].tip - 1] * 100 + 1);
                            // For base type 4, civilians are shifted 200 world units along X like
                            // the other sides.
                            if (bases[nomBase].tip == 4) soldierNeutral[i].posX = (short)(soldierNeutral[i].posX + 20000);
                            int j;
                            // Rejects spots within 2 world units of any occupied soldierBattle
                            // unit.
                            for (j = 0; j < maxSoldierBase; j++) {
                                if (soldierBattle[j].idBase == 0) continue;
                                if (Math.Pow(soldierNeutral[i].posX - soldierBattle[j].posX, 2) + Math.Pow(soldierNeutral[i].posZ - soldierBattle[j].posZ, 2) < 40000)
                                    break;
                            }
                            if (j < maxSoldierBase) continue;
                            // The same 2-unit test against occupied alien units, using their final
                            // positions from the code above.
                            for (j = 0; j < maxSoldierBase; j++) {
                                if (soldierAlien[j].idBase == 0) continue;
                                if (Math.Pow(soldierNeutral[i].posX - soldierAlien[j].posX, 2) + Math.Pow(soldierNeutral[i].posZ - soldierAlien[j].posZ, 2) < 40000)
                                    break;
                            }
                            if (j < maxSoldierBase) continue;
                            // Finally keeps 2 units from lower civilian slots, then probes the
                            // ground with the soldier radius.
                            for (j = 0; j < i; j++) {
                                if (Math.Pow(soldierNeutral[i].posX - soldierNeutral[j].posX, 2) + Math.Pow(soldierNeutral[i].posZ - soldierNeutral[j].posZ, 2) < 40000)
                                    break;
                            }
                            if (j < i) continue;
                            Vector3 v = new Vector3(soldierNeutral[i].posX / 100f, 10, soldierNeutral[i].posZ / 100f);
                            // Civilians always use the 0.55 radius, whatever their shield value.
                            Physics.CapsuleCast(v, v, 0.55f, Vector3.down, out hit, 100f, -1, QueryTriggerInteraction.Collide);
                            if (hit.collider.name == "Pole") break;
                        }
                        soldierNeutral[i].posRY = (short)rnd.Next(-18000, 18000);
                    }
                    // Drawing civilian positions also marks the setup as new, so the follow-up
                    // calls below run.
                    rb = true;
                }
                for (int i = 0; i < 20; i++) {
                    if (soldierNeutral[i].idBase == 0) continue;
                    // Every occupied civilian slot is built from proCivil with matCivil; no kind
                    // or material switch applies.
                    soldierNeutral[i].GO = Instantiate(proCivil, Vector3.zero, Quaternion.identity);
                    soldierNeutral[i].nMAgent = soldierNeutral[i].GO.GetComponent<NavMeshAgent>();
                    soldierNeutral[i].nMAgent.enabled = false;
                    soldierNeutral[i].nMObstacle = soldierNeutral[i].GO.GetComponent<NavMeshObstacle>();
                    soldierNeutral[i].nMObstacle.enabled = false;

                    // Civilian objects are named 1050 + index, for example "1057" for slot 7.
                    soldierNeutral[i].GO.name = "" + (1050 + i);
                    soldierNeutral[i].GO.transform.SetParent(pole.transform, false);
                    soldierNeutral[i].GO.transform.position = new Vector3(soldierNeutral[i].posX / 100f, 0, soldierNeutral[i].posZ / 100f);
                    soldierNeutral[i].GO.transform.Rotate(0, soldierNeutral[i].posRY / 100f, 0);
                    soldierNeutral[i].nMObstacle.enabled = true;
                    soldierNeutral[i].animator = soldierNeutral[i].GO.GetComponent<Animator>();
                    // The Body child must exist on the proCivil prefab, or the Find returns null
                    // and the setup fails.
                    soldierNeutral[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matCivil;

                    // Civilians at or above healthMax lose their collider, get setArm and
                    // animation 3, and may be hidden by the same arm code test.
                    if (soldierNeutral[i].health >= soldierNeutral[i].healthMax) {
                        Destroy(soldierNeutral[i].GO.GetComponent<CapsuleCollider>());
                        setArm(soldierNeutral[i]);
                        setAnim(soldierNeutral[i], 3);
                        for (int j = 0; j < maxSoldierBase; j++) {
                            // Both sides of the OR read soldierBattle with the code 7936 plus the
                            // civilian's low idSoldier byte, so soldierAlien arms are never
                            // consulted here.
                            for (int k = 1; k < 3; k++) if (soldierBattle[j].arm[k] == 7936 + (soldierNeutral[i].idSoldier & 0xFF) || soldierBattle[j].arm[k] == 7936 + (soldierNeutral[i].idSoldier & 0xFF)) {
                                    soldierNeutral[i].GO.SetActive(false);
                                }
                        }
                    } else {
                        // Civilians below healthMax only get the STOP animation, without a setArm
                        // call.
                        setAnim(soldierNeutral[i], STOP);
                    }
                }
            }
            // For base type 4, the MeshColliders on the Box001 and Capsule001 children of proBaseU
            // are turned off. The placement casts above ran while they were still enabled.
            if (bases[nomBase].tip == 4) {
                proBaseU.transform.Find("Box001").gameObject.GetComponent<MeshCollider>().enabled = false;
                proBaseU.transform.Find("Capsule001").gameObject.GetComponent<MeshCollider>().enabled = false;
            }
            // Follow-up calls happen only when at least one position was drawn, or, for bases
            // other than type 4, always, because rb was set unconditionally there.
            if (rb) {
                if (bases[nomBase].tip != 4) {
                    // Bases other than type 4 always reach sendBattleInit when rb is set.
                    sendBattleInit();
                } else {
                    // Scans occupied soldierBattle slots for one with X above 10000 (100 world
                    // units). Type 4 placement centres new positions on X = 20000.
                    int i;
                    for (i = 0; i < maxSoldierBase; i++) {
                        if (soldierBattle[i].idBase == 0) continue;
                        if (soldierBattle[i].posX > 10000) break;
                    }
                    // When such a unit exists, constString[123] is shown with arguments 0 and 10
                    // instead of sendBattleInit.
                    if (i < maxSoldierBase) {
                        showMessage(constString[123], 0, 10);
                    } else {
                        // When no such unit exists, sendBattleBreak is called and state and
                        // nomBase are reset to 0. The shared tail after the switch still runs with
                        // these reset values.
                        sendBattleBreak();
                        state = 0;
                        nomBase = 0;
                    }
                }
            }
            break;
            // This state only rebuilds objects from stored positions. Units still at (0, 0) simply
            // appear at the world origin, and rb is neither set nor read.
            case TURN_HUMAN:
            // soldierBattle objects are built exactly as in the first case, with row 0 materials
            // and names from 1000 + index.
            for (int i = 0; i < maxSoldierBase; i++) {
                if (soldierBattle[i].idBase == 0) continue;
                if ((soldierBattle[i].shield & 63) < BASE_ROBOT_1) {
                    soldierBattle[i].GO = Instantiate(proSoldat, Vector3.zero, Quaternion.identity);
                    soldierBattle[i].nMAgent = soldierBattle[i].GO.GetComponent<NavMeshAgent>();
                    soldierBattle[i].nMAgent.enabled = false;
                    soldierBattle[i].nMObstacle = soldierBattle[i].GO.GetComponent<NavMeshObstacle>();
                    soldierBattle[i].nMObstacle.enabled = false;

                    for (int j = 0; j < 8; j++) {
                        soldierBattle[i].GOArm[j] = soldierBattle[i].GO.transform.Find("Bip001").Find("Bip001 Pelvis").Find("Bip001 Spine").Find("Bip001 Spine1").Find("Bip001 Spine2").
                            Find("Bip001 Spine3").Find("Bip001 Neck").Find("Bip001 R Clavicle").Find("Bip001 R UpperArm").Find("Bip001 R Forearm").
                            Find("Bip001 R Hand").Find("Bip001 R Finger2").Find("Bip001 R Finger21").Find("Bip001 R Finger2Nub").Find("Arm" + (j + 1)).gameObject;
                        soldierBattle[i].GOArm[j].SetActive(false);
                    }

                    for (int j = 0; j < 5; j++) {
                        soldierBattle[i].GOArmX[j] = soldierBattle[i].GOArm[j].transform.Find("GameObject").gameObject;
                    }
                    soldierBattle[i].GOArmX[7] = soldierBattle[i].GOArm[7].transform.Find("GameObject").gameObject;

                    soldierBattle[i].GO.name = "" + (1000 + i);
                    soldierBattle[i].GO.transform.SetParent(pole.transform, false);
                    soldierBattle[i].GO.transform.position = new Vector3(soldierBattle[i].posX / 100f, 0, soldierBattle[i].posZ / 100f);
                    soldierBattle[i].GO.transform.Rotate(0, soldierBattle[i].posRY / 100f, 0);
                    soldierBattle[i].nMObstacle.enabled = true;
                    soldierBattle[i].animator = soldierBattle[i].GO.GetComponent<Animator>();
                    switch (soldierBattle[i].shield & 63) {
                    case 0:
                        soldierBattle[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matSoldier[0, (soldierBattle[i].shield & 63)];
                        break;
                    case 13:
                    case 14:
                        soldierBattle[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matSoldier[0, (soldierBattle[i].shield & 63) - 12];
                        break;
                    }
                    if (soldierBattle[i].health >= soldierBattle[i].healthMax) {
                        Destroy(soldierBattle[i].GO.GetComponent<CapsuleCollider>());
                        setArm(soldierBattle[i]);
                        setAnim(soldierBattle[i], 3);
                        for (int j = 0; j < maxSoldierBase; j++) {
                            for (int k = 1; k < 3; k++) if (soldierBattle[j].arm[k] == 7936 + (soldierBattle[i].idSoldier & 0xFF) + 128 || soldierAlien[j].arm[k] == 7936 + (soldierBattle[i].idSoldier & 0xFF) + 128) {
                                    soldierBattle[i].GO.SetActive(false);
                                }
                        }
                    } else {
                        setArm(soldierBattle[i]);
                        setAnim(soldierBattle[i], STOP);
                    }
                } else {
                    switch (soldierBattle[i].shield & 63) {
                    case BASE_TANK_0_TRACK:
                    case BASE_TANK_2_TRACK:
                    case BASE_TANK_4_TRACK:
                        soldierBattle[i].GO = Instantiate(proTank[0], Vector3.zero, Quaternion.identity);
                        break;
                    case BASE_TANK_0_SIDE:
                    case BASE_TANK_2_SIDE:
                    case BASE_TANK_4_SIDE:
                        soldierBattle[i].GO = Instantiate(proTank[1], Vector3.zero, Quaternion.identity);
                        break;
                    }
                    soldierBattle[i].nMAgent = soldierBattle[i].GO.GetComponent<NavMeshAgent>();
                    soldierBattle[i].nMAgent.enabled = false;
                    soldierBattle[i].nMObstacle = soldierBattle[i].GO.GetComponent<NavMeshObstacle>();
                    soldierBattle[i].nMObstacle.enabled = false;
                    if ((soldierBattle[i].shield & 63) == BASE_TANK_0_TRACK) {
                        soldierBattle[i].GOArmX[3] = soldierBattle[i].GO.transform.Find("GameObject").gameObject;
                    } else {
                        soldierBattle[i].GOArmX[7] = soldierBattle[i].GO.transform.Find("GameObject").gameObject;
                    }
                    soldierBattle[i].GO.name = "" + (1000 + i);
                    soldierBattle[i].GO.transform.SetParent(pole.transform, false);
                    soldierBattle[i].GO.transform.position = new Vector3(soldierBattle[i].posX / 100f, 0, soldierBattle[i].posZ / 100f);
                    soldierBattle[i].GO.transform.Rotate(0, soldierBattle[i].posRY / 100f, 0);
                    soldierBattle[i].nMObstacle.enabled = true;
                    switch (soldierBattle[i].shield & 63) {
                    case BASE_TANK_0_TRACK:
                    case BASE_TANK_2_TRACK:
                    case BASE_TANK_4_TRACK:
                        soldierBattle[i].GO.GetComponent<MeshRenderer>().material = matTank[0, 0];
                        break;
                    case BASE_TANK_0_SIDE:
                    case BASE_TANK_2_SIDE:
                    case BASE_TANK_4_SIDE:
                        soldierBattle[i].GO.GetComponent<MeshRenderer>().material = matTank[0, 1];
                        break;
                    }
                    soldierBattle[i].GOArmX[0] = soldierBattle[i].GO.transform.Find("FireMobile").gameObject;
                    if (soldierBattle[i].health < soldierBattle[i].healthMax) {
                        soldierBattle[i].GOArmX[0].SetActive(false);
                    }
                }
            }
            // Alien objects are built as in the first case, with row 1 materials and soldier names
            // from 1100 + index.
            for (int i = 0; i < maxSoldierBase; i++) {
                if (soldierAlien[i].idBase == 0) continue;
                if ((soldierAlien[i].shield & 63) < BASE_ROBOT_1) {
                    soldierAlien[i].GO = Instantiate(proSoldat, Vector3.zero, Quaternion.identity);
                    soldierAlien[i].nMAgent = soldierAlien[i].GO.GetComponent<NavMeshAgent>();
                    soldierAlien[i].nMAgent.enabled = false;
                    soldierAlien[i].nMObstacle = soldierAlien[i].GO.GetComponent<NavMeshObstacle>();
                    soldierAlien[i].nMObstacle.enabled = false;

                    for (int j = 0; j < 8; j++) {
                        soldierAlien[i].GOArm[j] = soldierAlien[i].GO.transform.Find("Bip001").Find("Bip001 Pelvis").Find("Bip001 Spine").Find("Bip001 Spine1").Find("Bip001 Spine2").
                            Find("Bip001 Spine3").Find("Bip001 Neck").Find("Bip001 R Clavicle").Find("Bip001 R UpperArm").Find("Bip001 R Forearm").
                            Find("Bip001 R Hand").Find("Bip001 R Finger2").Find("Bip001 R Finger21").Find("Bip001 R Finger2Nub").Find("Arm" + (j + 1)).gameObject;
                        soldierAlien[i].GOArm[j].SetActive(false);
                    }

                    for (int j = 0; j < 5; j++) {
                        soldierAlien[i].GOArmX[j] = soldierAlien[i].GOArm[j].transform.Find("GameObject").gameObject;
                    }
                    soldierAlien[i].GOArmX[7] = soldierAlien[i].GOArm[7].transform.Find("GameObject").gameObject;

                    soldierAlien[i].GO.name = "" + (1100 + i);
                    soldierAlien[i].GO.transform.SetParent(pole.transform, false);
                    soldierAlien[i].GO.transform.position = new Vector3(soldierAlien[i].posX / 100f, 0, soldierAlien[i].posZ / 100f);
                    soldierAlien[i].GO.transform.Rotate(0, soldierAlien[i].posRY / 100f, 0);
                    soldierAlien[i].nMObstacle.enabled = true;
                    soldierAlien[i].animator = soldierAlien[i].GO.GetComponent<Animator>();
                    switch (soldierAlien[i].shield & 63) {
                    case 0:
                        soldierAlien[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matSoldier[1, (soldierAlien[i].shield & 63)];
                        break;
                    case 13:
                    case 14:
                        soldierAlien[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matSoldier[1, (soldierAlien[i].shield & 63) - 12];
                        break;
                    }
                    if (soldierAlien[i].health >= soldierAlien[i].healthMax) {
                        Destroy(soldierAlien[i].GO.GetComponent<CapsuleCollider>());
                        setArm(soldierAlien[i]);
                        setAnim(soldierAlien[i], 3);
                        for (int j = 0; j < maxSoldierBase; j++) {
                            for (int k = 1; k < 3; k++) if (soldierBattle[j].arm[k] == 7936 + (soldierAlien[i].idSoldier & 0xFF) || soldierAlien[j].arm[k] == 7936 + (soldierAlien[i].idSoldier & 0xFF)) {
                                    soldierAlien[i].GO.SetActive(false);
                                }
                        }
                    } else {
                        setArm(soldierAlien[i]);
                        setAnim(soldierAlien[i], STOP);
                    }
                } else {
                    switch (soldierAlien[i].shield & 63) {
                    case BASE_TANK_0_TRACK:
                    case BASE_TANK_2_TRACK:
                    case BASE_TANK_4_TRACK:
                        soldierAlien[i].GO = Instantiate(proTank[0], Vector3.zero, Quaternion.identity);
                        break;
                    case BASE_TANK_0_SIDE:
                    case BASE_TANK_2_SIDE:
                    case BASE_TANK_4_SIDE:
                        soldierAlien[i].GO = Instantiate(proTank[1], Vector3.zero, Quaternion.identity);
                        break;
                    }
                    soldierAlien[i].nMAgent = soldierAlien[i].GO.GetComponent<NavMeshAgent>();
                    soldierAlien[i].nMAgent.enabled = false;
                    soldierAlien[i].nMObstacle = soldierAlien[i].GO.GetComponent<NavMeshObstacle>();
                    soldierAlien[i].nMObstacle.enabled = false;
                    if ((soldierAlien[i].shield & 63) == BASE_TANK_0_TRACK) {
                        soldierAlien[i].GOArmX[3] = soldierAlien[i].GO.transform.Find("GameObject").gameObject;
                    } else {
                        soldierAlien[i].GOArmX[7] = soldierAlien[i].GO.transform.Find("GameObject").gameObject;
                    }
                    soldierAlien[i].GO.name = "" + (1000 + i);
                    soldierAlien[i].GO.transform.SetParent(pole.transform, false);
                    soldierAlien[i].GO.transform.position = new Vector3(soldierAlien[i].posX / 100f, 0, soldierAlien[i].posZ / 100f);
                    soldierAlien[i].GO.transform.Rotate(0, soldierAlien[i].posRY / 100f, 0);
                    soldierAlien[i].nMObstacle.enabled = true;
                    switch (soldierAlien[i].shield & 63) {
                    case BASE_TANK_0_TRACK:
                    case BASE_TANK_2_TRACK:
                    case BASE_TANK_4_TRACK:
                        soldierAlien[i].GO.GetComponent<MeshRenderer>().material = matTank[1, 0];
                        break;
                    case BASE_TANK_0_SIDE:
                    case BASE_TANK_2_SIDE:
                    case BASE_TANK_4_SIDE:
                        soldierAlien[i].GO.GetComponent<MeshRenderer>().material = matTank[1, 1];
                        break;
                    }
                    soldierAlien[i].GOArmX[0] = soldierAlien[i].GO.transform.Find("FireMobile").gameObject;
                    if (soldierAlien[i].health < soldierAlien[i].healthMax) {
                        soldierAlien[i].GOArmX[0].SetActive(false);
                    }
                }
            }
            // timeAsk is set to 5 only when stepInBattle is 0 and is left alone otherwise.
            if (stepInBattle == 0)
                timeAsk = 5;

            break;
            // In these two states, aliens are placed near buildings2[0] and soldierBattle away
            // from it, the reverse of the first case.
            case TURN_HUMAN_BATTLE:
            case TURN_ALIEN_BATTLE:
            // rb was declared in the first case; it is reset here because this case reaches it by
            // its own label.
            rb = false;
            //seting soldierAlien position
            if (soldierAlien[0].posX == 0) {
                // Placement runs only when soldierAlien[0].posX is 0, whatever posZ holds. Each
                // alien is drawn within ±14 world units of buildings2[0] with the 2-unit spacing
                // and "Pole" ground test.
                for (int i = 0; i < maxSoldierBase; i++) {
                    if (soldierAlien[i].idBase == 0) continue;
                    while (true) {
                        soldierAlien[i].posX = (short)(bases[nomBase].buildings2[0].posX + rnd.Next(-1400, 1401));
                        soldierAlien[i].posZ = (short)(bases[nomBase].buildings2[0].posZ + rnd.Next(-1400, 1401));

                        int j;
                        for (j = 0; j < i; j++) {
                            if (Math.Pow(soldierAlien[i].posX - soldierAlien[j].posX, 2) + Math.Pow(soldierAlien[i].posZ - soldierAlien[j].posZ, 2) < 40000)
                                break;
                        }
                        if (j < i) continue;
                        Vector3 v = new Vector3(soldierAlien[i].posX / 100f, 10, soldierAlien[i].posZ / 100f);
                        // Aliens here are always probed with the soldier radius 0.55, tanks
                        // included.
                        Physics.CapsuleCast(v, v, 0.55f, Vector3.down, out hit, 100f, -1, QueryTriggerInteraction.Collide);
                        if (hit.collider.name == "Pole") break;
                    }
                    soldierAlien[i].posRY = (short)rnd.Next(-18000, 18000);
                }
                rb = true;
            }
            // Builds alien objects after their placement, with the same rules as in the other
            // cases.
            for (int i = 0; i < maxSoldierBase; i++) {
                if (soldierAlien[i].idBase == 0) continue;
                if ((soldierAlien[i].shield & 63) < BASE_ROBOT_1) {
                    soldierAlien[i].GO = Instantiate(proSoldat, Vector3.zero, Quaternion.identity);
                    soldierAlien[i].nMAgent = soldierAlien[i].GO.GetComponent<NavMeshAgent>();
                    soldierAlien[i].nMAgent.enabled = false;
                    soldierAlien[i].nMObstacle = soldierAlien[i].GO.GetComponent<NavMeshObstacle>();
                    soldierAlien[i].nMObstacle.enabled = false;

                    for (int j = 0; j < 8; j++) {
                        soldierAlien[i].GOArm[j] = soldierAlien[i].GO.transform.Find("Bip001").Find("Bip001 Pelvis").Find("Bip001 Spine").Find("Bip001 Spine1").Find("Bip001 Spine2").
                            Find("Bip001 Spine3").Find("Bip001 Neck").Find("Bip001 R Clavicle").Find("Bip001 R UpperArm").Find("Bip001 R Forearm").
                            Find("Bip001 R Hand").Find("Bip001 R Finger2").Find("Bip001 R Finger21").Find("Bip001 R Finger2Nub").Find("Arm" + (j + 1)).gameObject;
                        soldierAlien[i].GOArm[j].SetActive(false);
                    }

                    for (int j = 0; j < 5; j++) {
                        soldierAlien[i].GOArmX[j] = soldierAlien[i].GOArm[j].transform.Find("GameObject").gameObject;
                    }
                    soldierAlien[i].GOArmX[7] = soldierAlien[i].GOArm[7].transform.Find("GameObject").gameObject;

                    // Soldier aliens keep the 1100 + index naming scheme in this case too.
                    soldierAlien[i].GO.name = "" + (1100 + i);
                    soldierAlien[i].GO.transform.SetParent(pole.transform, false);
                    soldierAlien[i].GO.transform.position = new Vector3(soldierAlien[i].posX / 100f, 0, soldierAlien[i].posZ / 100f);
                    soldierAlien[i].GO.transform.Rotate(0, soldierAlien[i].posRY / 100f, 0);
                    soldierAlien[i].nMObstacle.enabled = true;
                    soldierAlien[i].animator = soldierAlien[i].GO.GetComponent<Animator>();
                    switch (soldierAlien[i].shield & 63) {
                    case 0:
                        soldierAlien[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matSoldier[1, (soldierAlien[i].shield & 63)];
                        break;
                    case 13:
                    case 14:
                        soldierAlien[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matSoldier[1, (soldierAlien[i].shield & 63) - 12];
                        break;
                    }
                    if (soldierAlien[i].health >= soldierAlien[i].healthMax) {
                        Destroy(soldierAlien[i].GO.GetComponent<CapsuleCollider>());
                        setArm(soldierAlien[i]);
                        setAnim(soldierAlien[i], 3);
                        for (int j = 0; j < maxSoldierBase; j++) {
                            for (int k = 1; k < 3; k++) if (soldierBattle[j].arm[k] == 7936 + (soldierAlien[i].idSoldier & 0xFF) || soldierAlien[j].arm[k] == 7936 + (soldierAlien[i].idSoldier & 0xFF)) {
                                    soldierAlien[i].GO.SetActive(false);
                                }
                        }
                    } else {
                        setArm(soldierAlien[i]);
                        setAnim(soldierAlien[i], STOP);
                    }
                } else {
                    switch (soldierAlien[i].shield & 63) {
                    case BASE_TANK_0_TRACK:
                    case BASE_TANK_2_TRACK:
                    case BASE_TANK_4_TRACK:
                        soldierAlien[i].GO = Instantiate(proTank[0], Vector3.zero, Quaternion.identity);
                        break;
                    case BASE_TANK_0_SIDE:
                    case BASE_TANK_2_SIDE:
                    case BASE_TANK_4_SIDE:
                        soldierAlien[i].GO = Instantiate(proTank[1], Vector3.zero, Quaternion.identity);
                        break;
                    }
                    soldierAlien[i].nMAgent = soldierAlien[i].GO.GetComponent<NavMeshAgent>();
                    soldierAlien[i].nMAgent.enabled = false;
                    soldierAlien[i].nMObstacle = soldierAlien[i].GO.GetComponent<NavMeshObstacle>();
                    soldierAlien[i].nMObstacle.enabled = false;
                    if ((soldierAlien[i].shield & 63) == BASE_TANK_0_TRACK) {
                        soldierAlien[i].GOArmX[3] = soldierAlien[i].GO.transform.Find("GameObject").gameObject;
                    } else {
                        soldierAlien[i].GOArmX[7] = soldierAlien[i].GO.transform.Find("GameObject").gameObject;
                    }
                    soldierAlien[i].GO.name = "" + (1000 + i);
                    soldierAlien[i].GO.transform.SetParent(pole.transform, false);
                    soldierAlien[i].GO.transform.position = new Vector3(soldierAlien[i].posX / 100f, 0, soldierAlien[i].posZ / 100f);
                    soldierAlien[i].GO.transform.Rotate(0, soldierAlien[i].posRY / 100f, 0);
                    soldierAlien[i].nMObstacle.enabled = true;
                    switch (soldierAlien[i].shield & 63) {
                    case BASE_TANK_0_TRACK:
                    case BASE_TANK_2_TRACK:
                    case BASE_TANK_4_TRACK:
                        soldierAlien[i].GO.GetComponent<MeshRenderer>().material = matTank[1, 0];
                        break;
                    case BASE_TANK_0_SIDE:
                    case BASE_TANK_2_SIDE:
                    case BASE_TANK_4_SIDE:
                        soldierAlien[i].GO.GetComponent<MeshRenderer>().material = matTank[1, 1];
                        break;
                    }
                    soldierAlien[i].GOArmX[0] = soldierAlien[i].GO.transform.Find("FireMobile").gameObject;
                    if (soldierAlien[i].health < soldierAlien[i].healthMax) {
                        soldierAlien[i].GOArmX[0].SetActive(false);
                    }
                }
            }
            // soldierBattle is placed only when slot 0 is at (0, 0), over the whole base square
            // and outside the 30-unit box around buildings2[0].
            if (soldierBattle[0].posX == 0 && soldierBattle[0].posZ == 0) {
                for (int i = 0; i < maxSoldierBase; i++) {
                    if (soldierBattle[i].idBase == 0) continue;
                    while (true) {
                        // Example: with baseSize 40, both axes are drawn from -4000..4000
                        // hundredths, and any spot with both |dX| and |dZ| below 3000 from
                        // buildings2[0] is redrawn.
                        soldierBattle[i].posX = (short)rnd.Next(-baseSize[bases[nomBase].tip - 1] * 100, baseSize[bases[nomBase].tip - 1] * 100 + 1);
                        soldierBattle[i].posZ = (short)rnd.Next(-baseSize[bases[nomBase].tip - 1] * 100, baseSize[bases[nomBase].tip - 1] * 100 + 1);
                        if (Math.Abs(soldierBattle[i].posX - bases[nomBase].buildings2[0].posX) < 3000 &&
                            Math.Abs(soldierBattle[i].posZ - bases[nomBase].buildings2[0].posZ) < 3000) continue;
                        int j;
                        for (j = 0; j < i; j++) {
                            if (Math.Pow(soldierBattle[i].posX - soldierBattle[j].posX, 2) + Math.Pow(soldierBattle[i].posZ - soldierBattle[j].posZ, 2) < 40000)
                                break;
                        }
                        if (j < i) continue;
                        // As for aliens in the first case, only kinds above BASE_ROBOT_1 must
                        // clear every building by 5 units on at least one axis.
                        if ((soldierBattle[i].shield & 63) > BASE_ROBOT_1) {
                            for (j = 0; j < bases[nomBase].countBuildings; j++) {
                                if (Math.Abs(soldierBattle[i].posX - bases[nomBase].buildings[j].posX) < 500 &&
                                    Math.Abs(soldierBattle[i].posZ - bases[nomBase].buildings[j].posZ) < 500)
                                    break;
                            }
                            if (j < bases[nomBase].countBuildings) continue;
                        }
                        Vector3 v = new Vector3(soldierBattle[i].posX / 100f, 10, soldierBattle[i].posZ / 100f);
                        // The probe radius follows the kind: 0.55 for soldiers and 1.25 for larger
                        // units.
                        if ((soldierBattle[i].shield & 63) < BASE_ROBOT_1) {
                            Physics.CapsuleCast(v, v, 0.55f, Vector3.down, out hit, 100f, -1, QueryTriggerInteraction.Collide);
                        } else {
                            Physics.CapsuleCast(v, v, 1.25f, Vector3.down, out hit, 100f, -1, QueryTriggerInteraction.Collide);
                        }
                        if (hit.collider.name == "Pole") break;
                    }
                    soldierBattle[i].posRY = (short)rnd.Next(-18000, 18000);
                }
                rb = true;
            }
            // Builds soldierBattle objects after their placement, with row 0 materials and names
            // from 1000 + index.
            for (int i = 0; i < maxSoldierBase; i++) {
                if (soldierBattle[i].idBase == 0) continue;
                if ((soldierBattle[i].shield & 63) < BASE_ROBOT_1) {
                    soldierBattle[i].GO = Instantiate(proSoldat, Vector3.zero, Quaternion.identity);
                    soldierBattle[i].nMAgent = soldierBattle[i].GO.GetComponent<NavMeshAgent>();
                    soldierBattle[i].nMAgent.enabled = false;
                    soldierBattle[i].nMObstacle = soldierBattle[i].GO.GetComponent<NavMeshObstacle>();
                    soldierBattle[i].nMObstacle.enabled = false;

                    for (int j = 0; j < 8; j++) {
                        soldierBattle[i].GOArm[j] = soldierBattle[i].GO.transform.Find("Bip001").Find("Bip001 Pelvis").Find("Bip001 Spine").Find("Bip001 Spine1").Find("Bip001 Spine2").
                            Find("Bip001 Spine3").Find("Bip001 Neck").Find("Bip001 R Clavicle").Find("Bip001 R UpperArm").Find("Bip001 R Forearm").
                            Find("Bip001 R Hand").Find("Bip001 R Finger2").Find("Bip001 R Finger21").Find("Bip001 R Finger2Nub").Find("Arm" + (j + 1)).gameObject;
                        soldierBattle[i].GOArm[j].SetActive(false);
                    }

                    for (int j = 0; j < 5; j++) {
                        soldierBattle[i].GOArmX[j] = soldierBattle[i].GOArm[j].transform.Find("GameObject").gameObject;
                    }
                    soldierBattle[i].GOArmX[7] = soldierBattle[i].GOArm[7].transform.Find("GameObject").gameObject;

                    soldierBattle[i].GO.name = "" + (1000 + i);
                    soldierBattle[i].GO.transform.SetParent(pole.transform, false);
                    soldierBattle[i].GO.transform.position = new Vector3(soldierBattle[i].posX / 100f, 0, soldierBattle[i].posZ / 100f);
                    soldierBattle[i].GO.transform.Rotate(0, soldierBattle[i].posRY / 100f, 0);
                    soldierBattle[i].nMObstacle.enabled = true;
                    soldierBattle[i].animator = soldierBattle[i].GO.GetComponent<Animator>();
                    switch (soldierBattle[i].shield & 63) {
                    case 0:
                        soldierBattle[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matSoldier[0, (soldierBattle[i].shield & 63)];
                        break;
                    case 13:
                    case 14:
                        soldierBattle[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matSoldier[0, (soldierBattle[i].shield & 63) - 12];
                        break;
                    }
                    if (soldierBattle[i].health >= soldierBattle[i].healthMax) {
                        Destroy(soldierBattle[i].GO.GetComponent<CapsuleCollider>());
                        setArm(soldierBattle[i]);
                        setAnim(soldierBattle[i], 3);
                        for (int j = 0; j < maxSoldierBase; j++) {
                            for (int k = 1; k < 3; k++) if (soldierBattle[j].arm[k] == 7936 + (soldierBattle[i].idSoldier & 0xFF) + 128 || soldierAlien[j].arm[k] == 7936 + (soldierBattle[i].idSoldier & 0xFF) + 128) {
                                    soldierBattle[i].GO.SetActive(false);
                                }
                        }
                    } else {
                        setArm(soldierBattle[i]);
                        setAnim(soldierBattle[i], STOP);
                    }
                } else {
                    switch (soldierBattle[i].shield & 63) {
                    case BASE_TANK_0_TRACK:
                    case BASE_TANK_2_TRACK:
                    case BASE_TANK_4_TRACK:
                        soldierBattle[i].GO = Instantiate(proTank[0], Vector3.zero, Quaternion.identity);
                        break;
                    case BASE_TANK_0_SIDE:
                    case BASE_TANK_2_SIDE:
                    case BASE_TANK_4_SIDE:
                        soldierBattle[i].GO = Instantiate(proTank[1], Vector3.zero, Quaternion.identity);
                        break;
                    }
                    soldierBattle[i].nMAgent = soldierBattle[i].GO.GetComponent<NavMeshAgent>();
                    soldierBattle[i].nMAgent.enabled = false;
                    soldierBattle[i].nMObstacle = soldierBattle[i].GO.GetComponent<NavMeshObstacle>();
                    soldierBattle[i].nMObstacle.enabled = false;
                    if ((soldierBattle[i].shield & 63) == BASE_TANK_0_TRACK) {
                        soldierBattle[i].GOArmX[3] = soldierBattle[i].GO.transform.Find("GameObject").gameObject;
                    } else {
                        soldierBattle[i].GOArmX[7] = soldierBattle[i].GO.transform.Find("GameObject").gameObject;
                    }
                    soldierBattle[i].GO.name = "" + (1000 + i);
                    soldierBattle[i].GO.transform.SetParent(pole.transform, false);
                    soldierBattle[i].GO.transform.position = new Vector3(soldierBattle[i].posX / 100f, 0, soldierBattle[i].posZ / 100f);
                    soldierBattle[i].GO.transform.Rotate(0, soldierBattle[i].posRY / 100f, 0);
                    soldierBattle[i].nMObstacle.enabled = true;
                    switch (soldierBattle[i].shield & 63) {
                    case BASE_TANK_0_TRACK:
                    case BASE_TANK_2_TRACK:
                    case BASE_TANK_4_TRACK:
                        soldierBattle[i].GO.GetComponent<MeshRenderer>().material = matTank[0, 0];
                        break;
                    case BASE_TANK_0_SIDE:
                    case BASE_TANK_2_SIDE:
                    case BASE_TANK_4_SIDE:
                        soldierBattle[i].GO.GetComponent<MeshRenderer>().material = matTank[0, 1];
                        break;
                    }
                    soldierBattle[i].GOArmX[0] = soldierBattle[i].GO.transform.Find("FireMobile").gameObject;
                    if (soldierBattle[i].health < soldierBattle[i].healthMax) {
                        soldierBattle[i].GOArmX[0].SetActive(false);
                    }
                }
            }
            // If either side was just placed, a TURN_HUMAN_BATTLE setup restarts at step 0 before
            // sendBattleInit. TURN_ALIEN_BATTLE keeps its stepInBattle.
            if (rb) {
                if (state == TURN_HUMAN_BATTLE) stepInBattle = 0;
                sendBattleInit();
            } else if (stepInBattle == 0) {
                timeAsk = 5;
            }
            break;
            }

            // setStep is called with the current stepInBattle for every state, including those the
            // switch did not handle.
            setStep(stepInBattle);

            // Picks the first soldierBattle slot whose health is below healthMax. The scan covers
            // every slot, whatever its idBase, so empty slots with suitable values can also be
            // chosen.
            nomSoldier = 0;
            while (nomSoldier < maxSoldierBase) {
                if (soldierBattle[nomSoldier].health < soldierBattle[nomSoldier].healthMax) break;
                nomSoldier++;
            }
            // -1 means every slot had health at or above healthMax; the camera and rings code
            // below then does nothing but hide the rings.
            if (nomSoldier >= maxSoldierBase) nomSoldier = -1;
            // The same first-match search is run over soldierAlien, with -1 when no slot
            // qualifies.
            nomSoldierAlien = 0;
            while (nomSoldierAlien < maxSoldierBase) {
                if (soldierAlien[nomSoldierAlien].health < soldierAlien[nomSoldierAlien].healthMax) break;
                nomSoldierAlien++;
            }
            if (nomSoldierAlien >= maxSoldierBase) nomSoldierAlien = -1;

            // All menus are hidden before the camera menu is shown, so none stays open from before
            // the battle.
            hiddenAllMenu();
            showMenuCam();
            // setBattle calls setCamBattle only when the camera is not already at height 50.
            if (camMain.transform.position.y != 50) {
                setCamBattle();
            }

            // Camera focus needs a selected unit on both sides; if either index is -1, only the
            // rings are hidden.
            if (nomSoldier >= 0 && nomSoldierAlien >= 0) {
                // A positive stepInBattle focuses on the soldierBattle unit with the battle menu
                // shown; step 0 or below focuses on the alien unit with the menu hidden.
                if (stepInBattle > 0) {
                    // The camera keeps the fixed offsets camMainBattleX and camMainBattleZ from
                    // the unit's X and Z, at height camMainBattleY. Example: a unit at (12, 0, -5)
                    // with offsets 0 and -10 puts it at X 12, Z -15.
                    camMain.transform.position = new Vector3(camMainBattleX + soldierBattle[nomSoldier].GO.transform.position.x, camMainBattleY, camMainBattleZ + soldierBattle[nomSoldier].GO.transform.position.z);
                    showMenuInBattle();
                    // The acting unit's own obstacle is turned off, and setObstacle receives true
                    // when that unit is a soldier kind below BASE_ROBOT_1.
                    soldierBattle[nomSoldier].nMObstacle.enabled = false;
                    setObstacle(((soldierBattle[nomSoldier].shield & 63) < BASE_ROBOT_1));

                    // The rings are placed at the unit's X and Z at height 0.03, just above the
                    // ground, and shown.
                    rings.transform.position = new Vector3(soldierBattle[nomSoldier].GO.transform.position.x, 0.03f, soldierBattle[nomSoldier].GO.transform.position.z);
                    rings.SetActive(true);

                    // setGround and setArm are called for the selected soldierBattle unit after
                    // the camera and rings are placed.
                    setGround(soldierBattle[nomSoldier]);
                    setArm(soldierBattle[nomSoldier]);
                } else {
                    // Focuses the camera on the selected alien with the same fixed offsets, and
                    // hides the battle menu and rings.
                    camMain.transform.position = new Vector3(camMainBattleX + soldierAlien[nomSoldierAlien].GO.transform.position.x, camMainBattleY, camMainBattleZ + soldierAlien[nomSoldierAlien].GO.transform.position.z);
                    hiddenMenuInBattle();
                    rings.SetActive(false);
                    setArm(soldierAlien[nomSoldierAlien]);
                    // Mirrors the soldierBattle path: the acting alien's obstacle is switched off,
                    // and setObstacle gets the soldier-kind test.
                    soldierAlien[nomSoldierAlien].nMObstacle.enabled = false;
                    setObstacle(((soldierAlien[nomSoldierAlien].shield & 63) < BASE_ROBOT_1));
                    // kolMove is reset to 0 and soldierAlienPause is set to 15 for the alien's
                    // turn.
                    kolMove = 0;
                    soldierAlienPause = 15;
                }
            } else {
                // With no eligible unit on one side, only the rings are hidden and the camera
                // stays where setCamBattle or the previous frame left it.
                rings.SetActive(false);
            }
            // stateMenu0 is zeroed on every successful run, after all menu changes above.
            stateMenu0 = 0;
        } catch (Exception) {
            // The exception itself is dropped; the caller sees only false.
            return false;
        }
        // Reached only when every step above completed without throwing.
        return true;
    }

}
