/*
 * Runs the per-frame game loop: it handles the Escape key, routes one- and two-finger touches to
 * the touch handlers and, while no menu is open, advances each action whose bit is set in
 * stateMenu0. The actions are moving a unit, firing bullets, sliding a door, settling a thrown
 * object, a strike ray, burn flashes on units and trees, and arrows. Each steps once per frame,
 * and most clear their own bit when finished, often followed by a sendBattle call. The unit they
 * act on is picked once per frame from stepInBattle, and the fire and arrow actions hand off to
 * each other through P_ARROW and sendBattleFire. Afterwards it fades an old ray trace, tears down
 * the shadow camera after a frame countdown, counts down the step timer and updates the FPS
 * readout.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class TalbeVan : MonoBehaviour {
    /// <summary>
    /// Unity calls this once per rendered frame. Bullets, doors, arrows and timeFire advance by
    /// fixed amounts per call, so their real speed depends on the frame rate; timeMove, the flash
    /// timers, timeStep and the trace fade use Time.deltaTime and so run in seconds.
    /// </summary>
    void Update() {
        // Escape quits the application only while the waitConnect panel is shown; otherwise it
        // only shows a message through showMessage.
        if (Input.GetKeyDown(KeyCode.Escape)) {
			if(waitConnect.activeSelf) Application.Quit();
			else{
				// The switch matches state exactly, so states not listed show no message.
				// PREPARE_DEPLOYMENT shows constString[6] alone; the turn states and WIN_STEP
				// prefix it with constString[150], and the battle turns with constString[151].
				switch(state) {
				case PREPARE_DEPLOYMENT: showMessage(constString[6],0,19); break;
				case TURN_ALIEN:
				case TURN_HUMAN:
				case TURN_NEUTRAL:
				case WIN_STEP: showMessage(constString[150]+constString[6],0,19); break;
				case TURN_ALIEN_BATTLE:
				case TURN_HUMAN_BATTLE: showMessage(constString[151]+constString[6],0,19); break;
				}
			}
        }

//--- touch ------

        switch(Input.touchCount) {
          // A finger over a UI element is left to the EventSystem, so taps on buttons never reach
          // touchDown, touchUp or touchDragged.
          case 1:  // if single touch
            Touch touch = Input.GetTouch(0);
                    if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId)) {
                        // Stationary and Canceled phases match no case, so a canceled touch
                        // produces no touchUp.
                        switch (touch.phase) {
                            case TouchPhase.Began: touchDown(touch.position.x, touch.position.y); break;
                            case TouchPhase.Ended: touchUp(touch.position.x, touch.position.y); break;
                            case TouchPhase.Moved: touchDragged(touch.position.x, touch.position.y); break;
                        }
                    }
            break;
          // Two-finger input skips the UI check. Three or more touches match no case and are
          // ignored.
          case 2:  // if double touch
            Touch touch0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);

            // Only the moment the second finger lands starts the two-finger gesture: touchBreak
            // runs first, then touchDown2 receives both positions.
            if(touch1.phase == TouchPhase.Began) {
                touchBreak();
                touchDown2(touch0.position.x, touch0.position.y, touch1.position.x, touch1.position.y);
            }
            else if(touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved) {
                // Movement of either finger updates the gesture, and both positions are passed
                // each time.
                touchDragged2(touch0.position.x, touch0.position.y, touch1.position.x, touch1.position.y);
            }
            break;
        }


//--- Push ------------------------
        switch(stateMenu) {
          // Every timed action below runs only while stateMenu is MENU_CLOSE. While a menu is
          // shown, stateMenu0 keeps its bits and the actions continue once the menu is closed
          // again.
          case MENU_CLOSE:
            // stateMenu0 is a bit set of running actions; zero means nothing to animate, and no
            // unit is looked up.
            if(stateMenu0 != 0) {
                Soldier sld;
                // sld is the acting unit for this frame. stepInBattle 1 uses the selected
                // soldierBattle entry (slot 0 when nomSoldier is negative), 0 uses
                // soldierAlien[nomSoldierAlien], and any other value uses
                // soldierNeutral[nomSoldierNeutral]. The move, fire and strike code all read this
                // one reference.
                if(stepInBattle == 1) {
                    if(nomSoldier >= 0) sld = soldierBattle[nomSoldier];
                    else sld = soldierBattle[0];
                }
                else if(stepInBattle == 0) {
                    sld = soldierAlien[nomSoldierAlien];
                }
                else {
                    sld = soldierNeutral[nomSoldierNeutral];
                }
//- Move -----------
                if((stateMenu0 & P_MOVE) != 0) {

                    // timeMove is the movement cost so far, growing by 14 per second (3.5 × 4); at
                    // 60 fps one frame adds about 0.23.
                    timeMove += Time.deltaTime * 3.5f*4f;

                    // The move is cut short once its cost reaches sld.time, or once timeMove/2.25
                    // reaches sld.energy; with energy 10 that is timeMove 22.5, about 1.6 seconds.
                    // Setting the destination to the current position halts the agent. fMove is
                    // forced true so the finishing branch below runs even if the unit never got
                    // moving.
                    if(timeMove >= sld.time || timeMove/2.25f >= sld.energy) {
                        sld.nMAgent.destination = sld.GO.transform.position;
                        sld.fMove = true;
                    }

                    // Above 0.01 the agent counts as moving. At or below it, a move that had
                    // started (fMove) is finalized.
                    if(sld.nMAgent.velocity.magnitude > 0.01f) {


                        // The low six bits of shield give the unit type. Types below BASE_ROBOT_1
                        // have an animator, whose speed follows the agent: a velocity of 3.5 gives
                        // speed 2.
                        if((sld.shield & 0b111111) < BASE_ROBOT_1) sld.animator.speed = sld.nMAgent.velocity.magnitude / 1.75f;

                        int i;
                        // The camera follows the unit only if no active smoke (time != 0) lies
                        // within 3 units. Smoke positions are in hundredths, so posX 500 is x 5.0,
                        // and the squared distance is compared with 9. The loop breaks at the
                        // first close smoke, which leaves i below 16.
                        for(i=0; i<16; i++) {
                            if(smoke[i].time != 0)
                                if(Math.Pow(smoke[i].posX/100f-sld.GO.transform.position.x,2)
                                             +Math.Pow(smoke[i].posZ/100f-sld.GO.transform.position.z,2) < 9)
                                    break;
                        }
                        if(i == 16)
                            camMain.transform.position = new UnityEngine.Vector3(camMainBattleX+sld.GO.transform.position.x,camMainBattleY,camMainBattleZ+sld.GO.transform.position.z);

                        // Within 0.2 of the target, the animation switches to STOP at speed 2
                        // before the agent has fully halted.
                        if(sld.nMAgent.remainingDistance < 0.2F) {
                            if((sld.shield & 0b111111) < BASE_ROBOT_1) {
                                sld.animator.speed = 2f;
                                setAnim(sld,STOP);
                            }
                        }
 
                        // fMove false means this is the first moving frame. The MOVE animation
                        // starts once, and in battle the selection rings and the battle menu are
                        // hidden while the unit walks.
                        if(!sld.fMove) {
                            setAnim(sld,MOVE);
                            sld.fMove = true;
                            if(stepInBattle == 1) {
                                rings.SetActive(false);
                                hiddenMenuInBattle();
                            }
                        }
                    }
                    else if(sld.fMove) {

                        Debug.Log("stop");

                        // On a human turn outside battle, the final pose is not read from the
                        // transform. The unit is put back at its stored posX and posZ (hundredths)
                        // and its posRY, so the stored values override where the agent stopped.
                        if((state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) != 0 && stepInBattle == 0) {
                            Debug.Log("stop 1");

                            setAnim(sld,STOP);
                            // Animated types stand at height 0.007, all others at 0.
                            if((sld.shield & 0b111111) < BASE_ROBOT_1) sld.GO.transform.position = new UnityEngine.Vector3(sld.posX/100f, 0.007f, sld.posZ/100f);
                            else sld.GO.transform.position = new UnityEngine.Vector3(sld.posX/100f, 0.0f, sld.posZ/100f);

                            // Rotation is reset before Rotate, so the yaw becomes exactly
                            // posRY/100 degrees instead of being added to the current heading.
                            sld.GO.transform.rotation = UnityEngine.Quaternion.identity;
                            sld.GO.transform.Rotate(0f,sld.posRY/100f,0f);

                            setGround(sld);

                            sld.fMove = false;
                            // With its agent off and its NavMeshObstacle on, the standing unit
                            // acts as an obstacle for other agents.
                            sld.nMAgent.enabled = false;
                            sld.nMObstacle.enabled = true;

                            // Clearing P_MOVE ends the move action, so the next frame skips this
                            // block.
                            stateMenu0 &= INV_P_MOVE;

                            // This runs only when the unit is dead (health has reached healthMax).
                            if(sld.health >= sld.healthMax) {
                                Destroy(sld.GO.GetComponent<CapsuleCollider>());
                                sld.nMAgent.enabled = false;
                                sld.nMObstacle.enabled = true;

                                setArm(sld);

                                stateMenu0 |= 1024;
                                audio1.PlayOneShot(clip[6],xVolume[6]*volume/10);
                                if((sld.shield & 0b111111) < BASE_ROBOT_1) sld.animator.speed = 1f;

                                byte kolGround;
                                int i;
                                // The number of ground items to add is read as one byte from
                                // socketGet, and the items are appended from countGround on. With
                                // countGround 12 and a byte of 3, addGround gets 12, 13 and 14,
                                // and countGround becomes 15.
                                kolGround = socketGet.getByte();
                                for(i=0; i < kolGround; i++) {
                                    addGround(countGround + i,true);
                                }
                                countGround += kolGround;
                            }
                        }
                        else {
                            Debug.Log("stop 2");

                            setAnim(sld,STOP);
                            // Otherwise the unit's real stopping point is stored in hundredths, so
                            // x 1.234 becomes 123. The transform is then snapped to that rounded
                            // value, so the scene matches the stored position.
                            sld.posX = (short)System.Math.Round(sld.GO.transform.position.x * 100f);
                            sld.posZ = (short)System.Math.Round(sld.GO.transform.position.z * 100f);
                            if((sld.shield & 0b111111) < BASE_ROBOT_1) sld.GO.transform.position = new UnityEngine.Vector3(sld.posX/100f, 0.007f, sld.posZ/100f);
                            else sld.GO.transform.position = new UnityEngine.Vector3(sld.posX/100f, 0.0f, sld.posZ/100f);
                            // eulerAngles.y lies in [0, 360). Angles above 180 are shifted to
                            // negative, so 270 becomes -90 and posRY becomes -9000. This keeps
                            // posRY within ±18000, which fits a short, while 36000 would not.
                            if(sld.GO.transform.eulerAngles.y <= 180.0f)
                                sld.posRY = (short)System.Math.Round(sld.GO.transform.eulerAngles.y * 100f);
                            else
                                sld.posRY = (short)System.Math.Round((sld.GO.transform.eulerAngles.y - 360f) * 100f); 
                            sld.GO.transform.rotation = UnityEngine.Quaternion.identity;
                            sld.GO.transform.Rotate(0f,sld.posRY/100f,0f);

                            setGround(sld);

                            sld.fMove = false;
                            sld.nMAgent.enabled = false;

                            stateMenu0 &= INV_P_MOVE;

                            // Time spent is floor(timeMove), clamped at zero: time 20 with
                            // timeMove 7.8 leaves 13.
                            if((byte)System.Math.Floor(timeMove) < sld.time) sld.time -= (byte)System.Math.Floor(timeMove);
                            else sld.time = 0;

                            // Energy spent is timeMove/2.25 for animated types and timeMove/4 for
                            // the others, floored and clamped at zero. For timeMove 9 that costs 4
                            // or 2 energy respectively.
                            if((sld.shield & 0b111111) < BASE_ROBOT_1) {
                                if(timeMove/2.25<=sld.energy) sld.energy -= (byte)System.Math.Floor(timeMove/2.25f);
                                else sld.energy = 0;
                            }
                            else {
                                if(timeMove/4.0f<=sld.energy) sld.energy -= (byte)System.Math.Floor(timeMove/4.0f);
                                else sld.energy = 0;
                            }

                            // In battle, the selection rings are placed just above the ground
                            // under the unit's new position and shown again.
                            if(stepInBattle == 1) {
                                rings.transform.position = new UnityEngine.Vector3(sld.GO.transform.position.x, 0.04f, sld.GO.transform.position.z);
                                rings.SetActive(true);
                            }

                            // The move ends with P_BUSY set and sendBattleMove called, after posX,
                            // posZ, posRY, time and energy have all been updated.
                            stateMenu0 |= P_BUSY;

                            sendBattleMove();
                        }
                    }
                }

//--- Fire -------- 
                if((stateMenu0 & P_FIRE) != 0) {
//-- Bullet -------------
                  { int colBullet = 0;
                    // movement
                    for(int i=0; i<9; i++) {
                        // bullet has 9 slots. A slot with a GameObject is in flight and moves by
                        // its per-frame step dx, dz in its own space; colBullet counts these
                        // slots.
                        if(bullet[i].GO != null) {
                            colBullet++;
                            bullet[i].GO.transform.Translate(bullet[i].dx,0f,bullet[i].dz);
                            // For a bullet that has ricocheted, trace2[1] is redrawn every frame
                            // as a ray from the last bounce point to the bullet, replacing the
                            // previous frame's ray.
                            if(bullet[i].ricochet > 0) {
                                if(trace2[1] != null) Destroy(trace2[1]);

                                trace2[1] = showRay(bullet[i].lastRicochet, bullet[i].GO.transform.position, 0.05f, matBlueRay);
                            }

                            // step counts the frames left on the current segment. At zero the
                            // bullet snaps to posEnd, which becomes the new bounce origin.
                            bullet[i].step--;
                            if(bullet[i].step <= 0) {
                                bullet[i].GO.transform.position = bullet[i].posEnd;
                                bullet[i].lastRicochet = bullet[i].posEnd;

                                // The finished segment's ray is kept in trace2[0]. It is moved
                                // there if that slot is empty, or merged into it with
                                // combineObject, so trace2[0] holds all finished segments and
                                // trace2[1] is free for the next one.
                                if(trace2[0] == null) {
                                    trace2[0] = trace2[1];
                                    trace2[1] = null;
                                }
                                else if(trace2[1] != null) {
                                    trace2[0] = combineObject(trace2,2,true);
                                    trace2[1] = null;
                                }

                                // traceBullet then continues the bullet from its new position.
                                traceBullet(i);
                            }
                        }
                    }
                    // timeFire counts frames between shots. Each shot resets it to 6, so bullets
                    // leave every 6 frames until nomBullet reaches kolFire.
                    if(timeFire > 0) {
                        timeFire--;
                        // make bullet
                        if(timeFire <= 0 && nomBullet < kolFire) {
                            timeFire = 6;

                            // The bullet kind is (arm[0] >> 8) & 0b111111, which is bits 8 to 13
                            // of the first arm, because >> binds tighter than &.
                            if(stepInBattle == 0) {
                                if((state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) == 0) {
                                    // On a non-human turn, the shot starts at weapon
                                    // GOArmX[nomArm] with a random spread of up to refArm[nomArm],
                                    // divided by 100·(9/(-1 - timeGame/2.16E+6) + 10). At timeGame
                                    // 0 the divisor is 100, at 2.16E+6 it is 550, and it tends
                                    // towards 1000, so the spread narrows as timeGame grows.
                                    bullet[nomBullet] = new Bullet(proBullet, (byte)(sld.arm[0] >> 8 & 0b111111), sld.GOArmX[nomArm].transform.position, sld.GO.transform.eulerAngles.y + rnd.Next(-refArm[nomArm],refArm[nomArm])/(100 * (9/(-1f-timeGame/2.16E+6f)+10)));
                                }
                                else {
                                    // On a human turn, the shot reuses the start point
                                    // (lastRicochet) and direction (firstNapr) already held in
                                    // that slot, so no random spread is applied.
                                    bullet[nomBullet] = new Bullet(proBullet, (byte)(sld.arm[0] >> 8 & 0b111111), bullet[nomBullet].lastRicochet, bullet[nomBullet].firstNapr);
                                }
                            }
                            else {
                                // In battle the spread divisor is a fixed 1000. With refArm 50,
                                // rnd.Next gives -50 to 49, which is at most about ±0.05 degrees
                                // of yaw.
                                bullet[nomBullet] = new Bullet(proBullet, (byte)(sld.arm[0] >> 8 & 0b111111), sld.GOArmX[nomArm].transform.position,
                                                               sld.GO.transform.eulerAngles.y + rnd.Next(-refArm[nomArm],refArm[nomArm])/1000f);
                            }

                            // The new bullet is traced immediately, and nomBullet moves on to the
                            // next slot.
                            traceBullet(nomBullet);
                            nomBullet++;

                            audio1.PlayOneShot(clip[2],xVolume[2]*volume/10);
                        }
                    }
                    else if(colBullet == 0) {
                        if(nomArm != 4 || (stateMenu0 & P_ARROW) == 0) {
                            stateMenu0 &= INV_P_FIRE;
                            stateMenu0 |= P_BUSY;
                            sendBattleFire();
                        }
                    }
                  }
                }

//- Door -----
                if((stateMenu0 & P_DOOR_CLOSE) != 0) {
                    // The two leaves slide 0.02 per frame in opposite local z directions.
                    bases[nomBase].buildings[nomDoor].doorL.transform.Translate(0.0f,0.0f,-0.02f,Space.Self);
                    bases[nomBase].buildings[nomDoor].doorR.transform.Translate(0.0f,0.0f,0.02f,Space.Self);
                    // This direction stops once the left leaf reaches z -0.73. That is 0.48 units
                    // from the other end at -0.25, about 24 frames. Both leaves' NavMeshObstacles
                    // are then switched off.
                    if(bases[nomBase].buildings[nomDoor].doorL.transform.localPosition.z <= -0.73f) {
                        bases[nomBase].buildings[nomDoor].doorL.GetComponent<NavMeshObstacle>().enabled = false;
                        bases[nomBase].buildings[nomDoor].doorR.GetComponent<NavMeshObstacle>().enabled = false;
                        stateMenu0 &= INV_P_DOOR_CLOSE;
                    }

                }
                else if((stateMenu0 & P_DOOR_OPEN) != 0) {
                    bases[nomBase].buildings[nomDoor].doorL.transform.Translate(0.0f,0.0f,0.02f,Space.Self);
                    bases[nomBase].buildings[nomDoor].doorR.transform.Translate(0.0f,0.0f,-0.02f,Space.Self);
                    // The other direction stops at z -0.25 (-0.55 + 0.3) and switches both
                    // obstacles on. Because this is an else-if, P_DOOR_CLOSE wins when both bits
                    // are set.
                    if(bases[nomBase].buildings[nomDoor].doorL.transform.localPosition.z >= -0.55+0.3) {
                        bases[nomBase].buildings[nomDoor].doorL.GetComponent<NavMeshObstacle>().enabled = true;
                        bases[nomBase].buildings[nomDoor].doorR.GetComponent<NavMeshObstacle>().enabled = true;
                        stateMenu0 &= INV_P_DOOR_OPEN;
                    }
                }

//- Throw -----
                if((stateMenu0 & P_THROW) != 0) {
                    // A thrown object is left to physics until its Rigidbody sleeps. Then the
                    // rigidbody, MeshCollider and Collisions components are removed, and the
                    // object is parented under groundPole while keeping its world position.
                    if(throwObject != null && throwRB != null && throwRB.IsSleeping()){
                        Destroy(throwRB);
                        Destroy(throwObject.GetComponent<MeshCollider>());
                        Destroy(throwObject.GetComponent<Collisions>());
                        throwObject.transform.SetParent(groundPole.transform,true);
                        // The object becomes ground entry countGround, with its Center child's
                        // position in hundredths. countGround is only advanced after
                        // sendBattleThrow, so during that call the new entry is still at index
                        // countGround.
                        groundGO[countGround] = throwObject;
                        ground[countGround].arm = throwArm;
                        UnityEngine.Vector3 vec = groundGO[countGround].transform.Find("Center").gameObject.transform.position;
                        ground[countGround].posX = (short)System.Math.Round(vec.x*100);
                        ground[countGround].posZ = (short)System.Math.Round(vec.z*100);
                        // Nulling throwObject stops the sleep check from handling the same object
                        // again. This block never clears P_THROW itself.
                        throwObject = null;
                        sendBattleThrow();
                        countGround++;
                    }
                }

//- Bomb ------
                if((stateMenu0 & P_EXPLOSION) != 0) {
                    // The strike ray is rebuilt every frame. Last frame's flash object is
                    // destroyed first, so at most one exists at a time.
                    if(flash != null) {
                        Destroy(flash);
                    }
                    // timeFlash here is the strike's remaining time, in seconds.
                    timeFlash -= Time.deltaTime;
                    if(timeFlash > 0) {

                        // While P_THROW is set, the ray runs from building2 entry nomFlash at
                        // height 1.95 to the thrown object's Center. Otherwise it ends 1.8 above
                        // the target unit, taken from soldierBattle in battle and from
                        // soldierAlien outside it.
                        if((stateMenu0 & P_THROW) != 0) {
                            flash = showRay(new UnityEngine.Vector3(bases[nomBase].buildings2[nomFlash].posX/100F,1.95F,bases[nomBase].buildings2[nomFlash].posZ/100F)
                                           ,throwObject.transform.Find("Center").gameObject.transform.position,0.65f,matFlash1);
                            // rnd.Next(0,5) gives 0 to 4, so the texture offset is one of 0, 0.2,
                            // 0.4, 0.6 or 0.8.
                            matFlash1.mainTextureOffset = new UnityEngine.Vector2(0.2f*rnd.Next(0,5),0f);
                        }
                        else {
                            if(stepInBattle == 1) {
                                flash = showRay(new UnityEngine.Vector3(bases[nomBase].buildings2[nomFlash].posX/100F,1.95F,bases[nomBase].buildings2[nomFlash].posZ/100F)
                                               ,soldierBattle[nomFlashSoldier].GO.transform.position + 1.8f * UnityEngine.Vector3.up,0.65f,matFlash1);
                            }
                            else {
                                flash = showRay(new UnityEngine.Vector3(bases[nomBase].buildings2[nomFlash].posX/100F,1.95F,bases[nomBase].buildings2[nomFlash].posZ/100F)
                                               ,soldierAlien[nomFlashSoldier].GO.transform.position+1.8f*UnityEngine.Vector3.up,0.65f,matFlash1);
                            }
                            matFlash1.mainTextureOffset = new UnityEngine.Vector2(0.2f*rnd.Next(0,5),0f);
                        }
                    }
                    else {
                        // When the time runs out, a thrown object is reported with sendBattleThrow
                        // and destroyed. Otherwise, in battle, the battle menu is shown again.
                        if((stateMenu0 & P_THROW) != 0) {
                            sendBattleThrow();
                            Destroy(throwObject);
                        }
                        else if(stepInBattle == 1) {
                            // A unit killed by the strike is deselected, and the battle menu is
                            // shown again.
                            if(sld.health >= sld.healthMax) {
                                nomSoldier = -1;
                                rings.SetActive(false);
                            }
                            showMenuInBattle();
                        }

                        // In every case the building2 entry becomes AIRPLANE_MOBILE_2, and its
                        // NavMeshObstacle and CapsuleCollider are disabled, so it no longer blocks
                        // agents or collisions.
                        bases[nomBase].buildings2[nomFlash].tip = AIRPLANE_MOBILE_2;
                        bases[nomBase].buildings2[nomFlash].GO.GetComponent<NavMeshObstacle>().enabled = false;
                        bases[nomBase].buildings2[nomFlash].GO.GetComponent<CapsuleCollider>().enabled = false;
                        stateMenu0 &= INV_P_EXPLOSION;
                    }
                }

//- Flash ------
                if((stateMenu0 & P_FLASH) != 0) {
                    // The flash textures get random offsets from 0 to 0.99 each frame, so the fire
                    // flickers.
                    matFlash2.mainTextureOffset = new UnityEngine.Vector2(rnd.Next(0,100)/100F,rnd.Next(0,100)/100F);
                    matFlash4.mainTextureOffset = new UnityEngine.Vector2(rnd.Next(0,100)/100F,rnd.Next(0,100)/100F);

                    // light is one of -0.7 to 0.1 in steps of 0.1, because rnd.Next(-7,2) gives -7
                    // to 1. It is added to each material's resting value: -0.15, 1, 0.85, 0 and
                    // -0.06 when matZabor exists, or 0.3 for all three materials without it. This
                    // only happens when flagSpec is set.
                    float light = rnd.Next(-7,2)/10f;
                    if(flagSpec) {
                        if(matZabor != null) {
                            matA1.SetFloat("_light", light - 0.15f);
                            matZabor.SetFloat("_light", light + 1f);
                            matDesert.SetFloat("_light", light + 0.85f);
                            if(matA3 != null) matA3.SetFloat("_light", light);
                            matA4.SetFloat("_light", light - 0.06f);
                        }
                        else {
                            matA1.SetFloat("_light", light + 0.3f);
                            matA3.SetFloat("_light", light + 0.3f);
                            matA4.SetFloat("_light", light + 0.3f);
                        }
                    }

                    // This local kolFire counts burning units. It hides the field of the same name
                    // that the bullet code uses.
                    int kolFire = 0;
                  { for(int i=0;i<maxSoldierBase;i++) {
                        // idBase 0 marks an empty slot. A unit burns while timeFlash is above 0.
                        // On the frame it drops to 0 or below, the unit's material is restored by
                        // type and its ground flash is removed.
                        if(soldierBattle[i].idBase != 0) {
                            if(soldierBattle[i].timeFlash > 0) {
                                soldierBattle[i].timeFlash -= Time.deltaTime;
                                if(soldierBattle[i].timeFlash > 0) kolFire++;
                                else {
                                    // The material column comes from the type: type 0 uses column
                                    // 0, types 13 and 14 use columns 1 and 2, and each tank's
                                    // track and side types use columns 0 and 1 of matTank. Row 0
                                    // is for soldierBattle; the alien loop uses row 1.
                                    switch(soldierBattle[i].shield & 0b111111){
                                        case 0: soldierBattle[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matSoldier[0,(soldierBattle[i].shield & 0b111111)]; break;
                                        case 13:
                                        case 14: soldierBattle[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matSoldier[0,(soldierBattle[i].shield & 0b111111) - 12]; break;
                                        case BASE_TANK_0_TRACK:
                                        case BASE_TANK_0_SIDE: soldierBattle[i].GO.GetComponent<MeshRenderer>().material = matTank[0,(soldierBattle[i].shield & 0b111111) - BASE_TANK_0_TRACK]; break;
                                        case BASE_TANK_2_TRACK:
                                        case BASE_TANK_2_SIDE: soldierBattle[i].GO.GetComponent<MeshRenderer>().material = matTank[0,(soldierBattle[i].shield & 0b111111) - BASE_TANK_2_TRACK]; break;
                                        case BASE_TANK_4_TRACK:
                                        case BASE_TANK_4_SIDE: soldierBattle[i].GO.GetComponent<MeshRenderer>().material = matTank[0,(soldierBattle[i].shield & 0b111111) - BASE_TANK_4_TRACK]; break;
                                    }
                                    Destroy(soldierBattle[i].groundFlash);
                                    soldierBattle[i].groundFlash = null;

                                    // The lights return to their resting values whenever any one
                                    // unit stops burning. While others still burn, P_FLASH stays
                                    // set, so the next frame randomizes the lights again.
                                    if(flagSpec) {
                                        if(matZabor != null) {
                                            matA1.SetFloat("_light", -0.15f);
                                            matZabor.SetFloat("_light", 1f);
                                            matDesert.SetFloat("_light", 0.85f);
                                            if(matA3 != null) matA3.SetFloat("_light", 0);
                                            matA4.SetFloat("_light", -0.06f);
                                        }
                                        else {
                                            matA1.SetFloat("_light", 0.3f);
                                            matA3.SetFloat("_light", 0.3f);
                                            matA4.SetFloat("_light",0.3f);
                                        }
                                    }
                                }
                            }
                        }
                    }
                      for(int i=0;i<maxSoldierBase;i++) {
                        if(soldierAlien[i].idBase != 0) {
                            if(soldierAlien[i].timeFlash > 0) {
                                soldierAlien[i].timeFlash -= Time.deltaTime;
                                if(soldierAlien[i].timeFlash > 0) kolFire++;
                                else {
                                    switch(soldierAlien[i].shield & 0b111111){
                                        case 0: soldierAlien[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matSoldier[1,(soldierAlien[i].shield & 0b111111)]; break;
                                        case 13:
                                        case 14: soldierAlien[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matSoldier[1,(soldierAlien[i].shield & 0b111111) - 12]; break;
                                        case BASE_TANK_0_TRACK:
                                        case BASE_TANK_0_SIDE: soldierAlien[i].GO.GetComponent<MeshRenderer>().material = matTank[1,(soldierAlien[i].shield & 0b111111) - BASE_TANK_0_TRACK]; break;
                                        case BASE_TANK_2_TRACK:
                                        case BASE_TANK_2_SIDE: soldierAlien[i].GO.GetComponent<MeshRenderer>().material = matTank[1,(soldierAlien[i].shield & 0b111111) - BASE_TANK_2_TRACK]; break;
                                        case BASE_TANK_4_TRACK:
                                        case BASE_TANK_4_SIDE: soldierAlien[i].GO.GetComponent<MeshRenderer>().material = matTank[1,(soldierAlien[i].shield & 0b111111) - BASE_TANK_4_TRACK]; break;
                                    }
                                    Destroy(soldierAlien[i].groundFlash);
                                    soldierAlien[i].groundFlash = null;

                                    if(flagSpec) {
                                        if(matZabor != null) {
                                            matA1.SetFloat("_light", -0.15f);
                                            matZabor.SetFloat("_light",1f);
                                            matDesert.SetFloat("_light", 0.85f);
                                            if(matA3 != null) matA3.SetFloat("_light",0);
                                            matA4.SetFloat("_light",-0.06f);
                                        }
                                        else {
                                            matA1.SetFloat("_light", 0.3f);
                                            matA3.SetFloat("_light", 0.3f);
                                            matA4.SetFloat("_light",0.3f);
                                        }
                                    }
                                }
                            }
                        }
                    }
                      // Only 20 neutral slots are checked, and a neutral unit always goes back to
                      // matCivil.
                      for(int i=0;i<20;i++) {
                        if(soldierNeutral[i].idBase != 0) {
                            if(soldierNeutral[i].timeFlash > 0) {
                                soldierNeutral[i].timeFlash -= Time.deltaTime;
                                if(soldierNeutral[i].timeFlash > 0) kolFire++;
                                else {
                                    soldierNeutral[i].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matCivil;
                                    Destroy(soldierNeutral[i].groundFlash);
                                    soldierNeutral[i].groundFlash = null;

                                    if(flagSpec) {
                                        if(matZabor != null) {
                                            matA1.SetFloat("_light", -0.15f);
                                            matZabor.SetFloat("_light", 1f);
                                            matDesert.SetFloat("_light", 0.85f);
                                            if(matA3 != null) matA3.SetFloat("_light",0);
                                            matA4.SetFloat("_light",-0.06f);
                                        }
                                        else {
                                            matA1.SetFloat("_light", 0.3f);
                                            matA3.SetFloat("_light", 0.3f);
                                            matA4.SetFloat("_light",0.3f);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // When no unit burns any more, P_FLASH is cleared.
                    if(kolFire == 0) stateMenu0 &= INV_P_FLASH;
                  }
                }

//- Wood fire -----
                if((stateMenu0 & P_TREE) != 0) {
                    matFlash3.mainTextureOffset = new UnityEngine.Vector2(rnd.Next(0,50)/100F,rnd.Next(0,50)/100F);
                    matFlash4.mainTextureOffset = new UnityEngine.Vector2(rnd.Next(0,100)/100F,rnd.Next(0,100)/100F);

                    // kolFire counts burning trees, and kolVisible counts those whose renderer is
                    // on screen. The lights flicker only if at least one visible tree is burning.
                    int kolFire = 0,kolVisible = 0;
                    for(int i=0;i<9;i++) {
                        // treeX has 9 slots. A tree whose timer runs out is destroyed along with
                        // its ground flash. Its timer, now at or below 0, keeps the slot from
                        // being visited again.
                        if(treeX[i].timeFlash > 0) {
                            treeX[i].timeFlash -= Time.deltaTime;
                            if(treeX[i].timeFlash > 0) {
                                kolFire++;
                                if(treeX[i].GO.GetComponent<MeshRenderer>().isVisible) kolVisible++;
                            }
                            else {
                                Destroy(treeX[i].GO);
                                Destroy(treeX[i].groundFlash);
                                if(flagSpec) {
                                    if(matZabor != null) {
                                        matA1.SetFloat("_light", -0.15f);
                                        matZabor.SetFloat("_light", 1f);
                                        matDesert.SetFloat("_light", 0.85f);
                                        if(matA3 != null) matA3.SetFloat("_light",0);
                                        matA4.SetFloat("_light",-0.06f);
                                    }
                                    else {
                                        matA1.SetFloat("_light", 0.3f);
                                        matA3.SetFloat("_light", 0.3f);
                                        matA4.SetFloat("_light",0.3f);
                                    }
                                }
                            }
                        }
                    }

                    if(kolVisible > 0) {
                        float light = rnd.Next(-7,2)/10f;
                        if(flagSpec) {
                            if(matZabor != null) {
                                matA1.SetFloat("_light", light - 0.15f);
                                matZabor.SetFloat("_light", light + 1f);
                                matDesert.SetFloat("_light", light + 0.85f);
                                if(matA3 != null) matA3.SetFloat("_light",light);
                                matA4.SetFloat("_light",light - 0.06f);
                            }
                            else {
                                matA1.SetFloat("_light", light + 0.3f);
                                matA3.SetFloat("_light", light + 0.3f);
                                matA4.SetFloat("_light",light + 0.3f);
                            }
                        }
                    }

                    // When the last tree has burned out, P_TREE is cleared.
                    // Resources.UnloadUnusedAssets and a full garbage collection then run once,
                    // freeing assets left unused by the destroyed objects.
                    if(kolFire == 0) {
                        stateMenu0 &= INV_P_TREE;
                        Resources.UnloadUnusedAssets();
                        System.GC.Collect();
                    }
                }

//- Arrow -----
                if((stateMenu0 & P_ARROW) != 0) {
                    int colArrow = 0;
                    // arrow has 300 slots. A positive step marks an arrow in flight, which moves
                    // 0.4 forward per frame in its own space.
                    for(int i=0;i<300;i++) {
                        if(arrow[i].step > 0) {
                            arrow[i].GO.transform.Translate(0.0f,0.0f,0.4f,Space.Self);
                            arrow[i].step--;
                            if(arrow[i].step > 0) colArrow++;
                            else {
                                arrow[i].GO.SetActive(false);
                                // target encodes what an arrow hits. 1000 to 1049 is
                                // soldierBattle[target-1000], 1050 to 1099 is
                                // soldierNeutral[target-1050], and 1100 and up is
                                // soldierAlien[target-1100]; below 1000 nothing is hit. For
                                // example, 1103 hits soldierAlien[3].
                                if(arrow[i].target >= 1000) {
                                    if(arrow[i].target < 1050) {
                                        // A hit makes the unit burn for 1 second with matFlash2,
                                        // moves the camera onto it and spawns a single ground
                                        // flash just above the ground. The Flash block then counts
                                        // the second down and restores the material.
                                        soldierBattle[arrow[i].target - 1000].timeFlash = 1.0f;
                                        if((soldierBattle[arrow[i].target - 1000].shield & 0b111111) < BASE_ROBOT_1) soldierBattle[arrow[i].target - 1000].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matFlash2;
                                        else  soldierBattle[arrow[i].target - 1000].GO.GetComponent<MeshRenderer>().material = matFlash2;
                                        camMain.transform.position = new UnityEngine.Vector3(camMainBattleX+soldierBattle[arrow[i].target - 1000].GO.transform.position.x,camMainBattleY,camMainBattleZ+soldierBattle[arrow[i].target - 1000].GO.transform.position.z);
                                        if(soldierBattle[arrow[i].target - 1000].groundFlash == null) {
                                            soldierBattle[arrow[i].target - 1000].groundFlash = Instantiate(proGroundFlash,new UnityEngine.Vector3(soldierBattle[arrow[i].target - 1000].GO.transform.position.x, 0.05f, soldierBattle[arrow[i].target - 1000].GO.transform.position.z),
                                                                                                            UnityEngine.Quaternion.identity);
                                            soldierBattle[arrow[i].target - 1000].groundFlash.SetActive(true);
                                        }

                                    }
                                    else if(arrow[i].target >= 1100) {
                                        soldierAlien[arrow[i].target - 1100].timeFlash = 1.0f;
                                        if((soldierAlien[arrow[i].target - 1100].shield & 0b111111) < BASE_ROBOT_1) soldierAlien[arrow[i].target - 1100].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matFlash2;
                                        else soldierAlien[arrow[i].target - 1100].GO.GetComponent<MeshRenderer>().material = matFlash2;
                                        camMain.transform.position = new UnityEngine.Vector3(camMainBattleX+soldierAlien[arrow[i].target - 1100].GO.transform.position.x,camMainBattleY,camMainBattleZ+soldierAlien[arrow[i].target - 1100].GO.transform.position.z);
                                        if(soldierAlien[arrow[i].target - 1100].groundFlash == null) {
                                            soldierAlien[arrow[i].target - 1100].groundFlash = Instantiate(proGroundFlash,new UnityEngine.Vector3(soldierAlien[arrow[i].target - 1100].GO.transform.position.x, 0.05f, soldierAlien[arrow[i].target - 1100].GO.transform.position.z),
                                                                                                            UnityEngine.Quaternion.identity);
                                            soldierAlien[arrow[i].target - 1100].groundFlash.SetActive(true);
                                        }
                                    }
                                    else {
                                        soldierNeutral[arrow[i].target - 1050].timeFlash = 1.0f;
                                        soldierNeutral[arrow[i].target - 1050].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matFlash2;
                                        camMain.transform.position = new UnityEngine.Vector3(camMainBattleX+soldierNeutral[arrow[i].target - 1050].GO.transform.position.x,camMainBattleY,camMainBattleZ+soldierNeutral[arrow[i].target - 1050].GO.transform.position.z);
                                        if(soldierNeutral[arrow[i].target - 1050].groundFlash == null) {
                                            soldierNeutral[arrow[i].target - 1050].groundFlash = Instantiate(proGroundFlash,new UnityEngine.Vector3(soldierNeutral[arrow[i].target - 1050].GO.transform.position.x, 0.05f, soldierNeutral[arrow[i].target - 1050].GO.transform.position.z),
                                                                                                             UnityEngine.Quaternion.identity);
                                            soldierNeutral[arrow[i].target - 1050].groundFlash.SetActive(true);
                                        }
                                    }

                                    // Setting P_FLASH turns on the Flash block that runs that
                                    // countdown.
                                    stateMenu0 |= P_FLASH;

                                    // The hit sound's volume scales with bullet[0].ricochet,
                                    // capped at 3. A value of 0 plays silently, and 5 plays as 3.
                                    ushort volFire = (ushort)bullet[0].ricochet;
                                    if(volFire > 3) volFire = 3;

                                    audio1.PlayOneShot(clip[0],volFire*xVolume[0]*volume/10);
                                }
                            }
                        }
                    }

                    // When no arrow is left in flight, P_ARROW is cleared, the arrows object is
                    // hidden and sendBattleFire is called. Clearing P_ARROW also lets the fire
                    // block finish for weapon 4.
                    if(colArrow == 0) {
                        stateMenu0 &= INV_P_ARROW;
                        arrows.SetActive(false);
                        sendBattleFire();
                    }
                }
            }

            // The old ray trace fades whenever no menu is open, even when no action is running.
            // Opacity drops by deltaTime/R_DELTA_OPACITY per frame, so from 1 it reaches 0 in
            // R_DELTA_OPACITY seconds. Once the remaining opacity is no larger than this frame's
            // step, the object is destroyed, and the material keeps its last opacity.
            if(trace2Old != null) {            
                float opacity = matBlueRay2.GetFloat("_Opacity");
                float diff = Time.deltaTime/R_DELTA_OPACITY;
                if(opacity > diff) {
                    matBlueRay2.SetFloat("_Opacity",opacity - diff);
                }
                else {
                    Destroy(trace2Old);
                    trace2Old = null;
                }
            }
        break;
        }

        // fCamShadow counts frames, and a negative value means idle. Starting from n, the shadow
        // camera is disabled and the shadow objects are destroyed on call n+1, and only once.
        if(fCamShadow >= 0) {
            fCamShadow--;
            if(fCamShadow < 0) {
                camShadow.SetActive(false);
                int i;
                for(i=0;i<kolGOShadow;i++) Destroy(GOShadow[i]);
                Destroy(GameObject.Find("PoleShadowAll"));
            }
        }


        // timeStep counts down in seconds and is shown rounded. The last frame may take it
        // slightly below 0, which still shows as 0.
        if(timeStep > 0.0f) {
            timeStep -= Time.deltaTime;
            menuTimeText.text = "" + (int)Math.Round(timeStep);
        }

       if(helpI>0) showHand();

        // fpsT is a ring buffer of recent frame times, and fpsI wraps to 0 at the end of it.
        fpsT[fpsI++] = Time.deltaTime;
        if(fpsI >= fpsT.Length) fpsI = 0;

        // FPS is the buffer length divided by the summed frame times, rounded to one decimal: 30
        // frames totalling 0.5 s show 60.
        fpsS = fpsT[0];
        for(int i1=1; i1<fpsT.Length; i1++) fpsS += fpsT[i1];
        fpsNow.text = "" + Math.Round(10 * fpsT.Length/fpsS)/10;
    }

}
