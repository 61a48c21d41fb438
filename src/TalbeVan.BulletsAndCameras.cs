/*
 * Runs bullet flight, hit effects, shot prediction, timer checks, time formatting, camera presets
 * and trigger handling for the main MonoBehaviour of the battle and base screens. Collider names
 * are parsed as numeric ids and decoded the same way throughout: below 100 a buildings index, 100
 * and up a buildings2 index plus 100, 1000 to 1049 soldierBattle, 1050 to 1099 soldierNeutral, and
 * 1100 and up soldierAlien. traceBullet works in two phases keyed on a bullet's tipRicochet, and
 * setArrows is reached from its hit phase. Effects are signalled by OR-ing P_ flags into
 * stateMenu0, and every ray and box cast here overwrites the shared hit field.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public partial class TalbeVan : MonoBehaviour {

   /// <summary>
   /// Advances bullet nom by one phase. While tipRicochet is 0 it casts the next straight segment
   /// from the bullet along nextNapr, records where the segment ends and how many steps it takes,
   /// and decides whether that segment ends the flight. Once tipRicochet is nonzero it plays the
   /// effect for that id and destroys the bullet object. tipRicochet therefore doubles as the
   /// target id, and 1 marks a bullet that ran out of bounces with no target.
   /// </summary>
   private void traceBullet(int nom) {
      short nomCol = -1;
      if (bullet[nom].tipRicochet == 0) {
         if (bullet[nom].ricochet >= 0) {
            // The flight sound plays only from ricochet 0 upward, so it is silent for a segment
            // traced while ricochet is still negative.
            audio1.PlayOneShot(clip[5], xVolume[5] * volume / 10f);
         }
         Physics.Raycast(bullet[nom].GO.transform.position, bullet[nom].nextNapr, out hit, 300f);
         try {
            // With no collider within 300 units hit.collider is null; like a name that is not a
            // number, it leaves nomCol at -1.
            nomCol = Int16.Parse(hit.collider.name);
         } catch (Exception) { }
         // A soldier becomes the target only when ricochet is at least 0, so with a negative
         // ricochet a direct hit on a soldier is traced as a bounce off it. A tip 9-14 building
         // becomes the target at any ricochet count.
         if (nomCol >= 1000) {
            if (bullet[nom].ricochet >= 0) {
               bullet[nom].tipRicochet = nomCol;
            }
         }
         else if (nomCol >= 100 && bases[nomBase].buildings2[nomCol - 100].tip >= 9 && bases[nomBase].buildings2[nomCol - 100].tip <= 14) {
            bullet[nom].tipRicochet = nomCol;
         }
         // With five or more traced segments and no target, the bullet ends with tipRicochet 1,
         // which the else branch treats as a plain stop with no effect.
         if (bullet[nom].ricochet >= 5 && bullet[nom].tipRicochet == 0) {
            bullet[nom].tipRicochet = 1;
         }
         // The segment is split into steps of about speedTraceValue[speedTrace] units. For
         // example, a 7.3 unit hit with a step length of 2 gives round(3.65) = 4 steps of 1.825
         // units each, and dx and dz are that length times the x and z of the unit direction.
         bullet[nom].step = (int)Math.Round(hit.distance / speedTraceValue[speedTrace]);
         // Zero steps would make the division below by zero, so a hit closer than half a step
         // still takes one step.
         if (bullet[nom].step == 0) {
            bullet[nom].step = 1;
         }
         float stepLength = hit.distance / bullet[nom].step;
         bullet[nom].dx = stepLength * bullet[nom].nextNapr.x;
         bullet[nom].dz = stepLength * bullet[nom].nextNapr.z;
         bullet[nom].posEnd = hit.point;
         // nextNapr is reflected about the hit normal so the next call traces the bounce from
         // posEnd. dx and dz above were already taken from the direction before this reflection.
         bullet[nom].nextNapr = Vector3.Reflect(bullet[nom].nextNapr, hit.normal);
         if (bullet[nom].nextNapr.y != 0) {  //убираем вертикальную составляющую
            bullet[nom].nextNapr = new Vector3(bullet[nom].nextNapr.x, 0, bullet[nom].nextNapr.z);
         }
         // Normalising after the vertical part is dropped keeps the next segment's step length
         // equal to the planned length.
         bullet[nom].nextNapr.Normalize();
         bullet[nom].ricochet++;
         // For the listed arm values the bounce is bent toward a soldier. The search alternates
         // rays at plus and minus i/10 divided by radDeg, the same divisor that turns eulerAngles
         // into radians in targetAlien, for i from 0 to 39. The first ray that meets an id of 1000
         // or more is adopted. Arm 60 and any unlisted arm keep the plain reflection.
         switch (bullet[nom].arm) {
            case 33:
            case 35:
            case 37:
            case 39:
            case 41:
            case 43:
            case 51:
            case 53:
            case 55:
            case 59:
            case 61:
               // The reset stops a failed parse on the first search ray from reusing the id of the
               // segment just traced.
               nomCol = -1;
               for (int i = 0; i < 40; i++) {
                  Physics.Raycast(bullet[nom].posEnd, rotate(bullet[nom].nextNapr, i / 10f / radDeg), out hit, 300f);
                  try {
                     nomCol = Int16.Parse(hit.collider.name);
                  } catch (Exception) { }
                  // nomCol keeps the value from the last ray of this search whose name parsed, which
                  // was not a soldier's.
                  if (nomCol >= 1000) {
                     bullet[nom].nextNapr = rotate(bullet[nom].nextNapr, i / 10f / radDeg);
                     break;
                  }
                  Physics.Raycast(bullet[nom].posEnd, rotate(bullet[nom].nextNapr, -i / 10f / radDeg), out hit, 300f);
                  try {
                     nomCol = Int16.Parse(hit.collider.name);
                  } catch (Exception) { }
                  if (nomCol >= 1000) {
                     bullet[nom].nextNapr = rotate(bullet[nom].nextNapr, -i / 10f / radDeg);
                     break;
                  }
               }
               break;
            case 60:
               break;
         }
      }
      else {
         // Each of the three soldier ranges gets the same effect: timeFlash set to 1, the flash
         // material, the camera moved to the soldier, and a ground flash object.
         if (bullet[nom].tipRicochet >= 1000) {
            if (bullet[nom].tipRicochet < 1050) {
               soldierBattle[bullet[nom].tipRicochet - 1000].timeFlash = 1f;
               // The low six bits of shield choose the model. Below BASE_ROBOT_1 the mesh is a
               // skinned child named Body; otherwise it is a MeshRenderer on the soldier object
               // itself. Neutral soldiers always use the Body child.
               if ((soldierBattle[bullet[nom].tipRicochet - 1000].shield & 0x3F) < BASE_ROBOT_1) {
                  soldierBattle[bullet[nom].tipRicochet - 1000].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matFlash2;
               }
               else {
                  soldierBattle[bullet[nom].tipRicochet - 1000].GO.GetComponent<MeshRenderer>().material = matFlash2;
               }
               // camMainBattleX, Y and Z act as the camera's offset from the point it views, as in
               // setCamBattle. Adding the soldier's x and z centres the view on the soldier while
               // the height stays the same.
               camMain.transform.position = new Vector3(camMainBattleX + soldierBattle[bullet[nom].tipRicochet - 1000].GO.transform.position.x,
                                                         camMainBattleY,
                                                         camMainBattleZ + soldierBattle[bullet[nom].tipRicochet - 1000].GO.transform.position.z);
               // groundFlash is created only while the field is null, so a soldier hit again keeps
               // its existing ground flash object.
               if (soldierBattle[bullet[nom].tipRicochet - 1000].groundFlash == null) {
                  soldierBattle[bullet[nom].tipRicochet - 1000].groundFlash = Instantiate(proGroundFlash,
                                                                                                 new Vector3(soldierBattle[bullet[nom].tipRicochet - 1000].GO.transform.position.x,
                                                                                                              .05f,
                                                                                                              soldierBattle[bullet[nom].tipRicochet - 1000].GO.transform.position.z),
                                                                                                 Quaternion.identity);
                  soldierBattle[bullet[nom].tipRicochet - 1000].groundFlash.SetActive(true);
               }
            }
            else if (bullet[nom].tipRicochet >= 1100) {
               soldierAlien[bullet[nom].tipRicochet - 1100].timeFlash = 1f;
               if ((soldierAlien[bullet[nom].tipRicochet - 1100].shield & 0x3F) < BASE_ROBOT_1) {
                  soldierAlien[bullet[nom].tipRicochet - 1100].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matFlash2;
               }
               else {
                  soldierAlien[bullet[nom].tipRicochet - 1100].GO.GetComponent<MeshRenderer>().material = matFlash2;
               }
               camMain.transform.position = new Vector3(camMainBattleX + soldierAlien[bullet[nom].tipRicochet - 1100].GO.transform.position.x,
                                                         camMainBattleY,
                                                         camMainBattleZ + soldierAlien[bullet[nom].tipRicochet - 1100].GO.transform.position.z);
               if (soldierAlien[bullet[nom].tipRicochet - 1100].groundFlash == null) {
                  soldierAlien[bullet[nom].tipRicochet - 1100].groundFlash = Instantiate(proGroundFlash,
                                                                                                 new Vector3(soldierAlien[bullet[nom].tipRicochet - 1100].GO.transform.position.x,
                                                                                                              .05f,
                                                                                                              soldierAlien[bullet[nom].tipRicochet - 1100].GO.transform.position.z),
                                                                                                 Quaternion.identity);
                  soldierAlien[bullet[nom].tipRicochet - 1100].groundFlash.SetActive(true);
               }
            }
            else {
               soldierNeutral[bullet[nom].tipRicochet - 1050].timeFlash = 1f;
               soldierNeutral[bullet[nom].tipRicochet - 1050].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matFlash2;
               camMain.transform.position = new Vector3(camMainBattleX + soldierNeutral[bullet[nom].tipRicochet - 1050].GO.transform.position.x,
                                                         camMainBattleY,
                                                         camMainBattleZ + soldierNeutral[bullet[nom].tipRicochet - 1050].GO.transform.position.z);
               if (soldierNeutral[bullet[nom].tipRicochet - 1050].groundFlash == null) {
                  soldierNeutral[bullet[nom].tipRicochet - 1050].groundFlash = Instantiate(proGroundFlash,
                                                                                                 new Vector3(soldierNeutral[bullet[nom].tipRicochet - 1050].GO.transform.position.x,
                                                                                                              .05f,
                                                                                                              soldierNeutral[bullet[nom].tipRicochet - 1050].GO.transform.position.z),
                                                                                                 Quaternion.identity);
                  soldierNeutral[bullet[nom].tipRicochet - 1050].groundFlash.SetActive(true);
               }
            }
            stateMenu0 |= P_FLASH;
            // The hit sound grows with the number of bounces, capped at three times the base
            // volume. For example, ricochet 2 plays at twice the base volume and ricochet 6 at
            // three times.
            int kolRicochet = bullet[nom].ricochet;
            if (kolRicochet > 3) {
               kolRicochet = 3;
            }
            audio1.PlayOneShot(clip[0], kolRicochet * xVolume[0] * volume / 10f);
            // With nomArm 4, a hit also lays out the arrow display around the target.
            if (nomArm == 4) {
               setArrows(bullet[nom].tipRicochet);
            }
         }
         else if (bullet[nom].tipRicochet >= 100 && bases[nomBase].buildings2[bullet[nom].tipRicochet - 100].tip >= 9 && bases[nomBase].buildings2[bullet[nom].tipRicochet - 100].tip <= 14) {
            for (int i = 0; i < 9; i++) {
               if (treeX[i].timeFlash <= 0) {
                  treeX[i].GO = Instantiate(proTreeX[bases[nomBase].buildings2[bullet[nom].tipRicochet - 100].tip - 9],
                                             Vector3.zero, Quaternion.identity);
                  // SetParent with false keeps the prefab's local transform under pole. The world
                  // position is then set from the building's coordinates, so posX 250 gives x =
                  // 2.51, and the y comes from the prefab.
                  treeX[i].GO.transform.SetParent(pole.transform, false);
                  treeX[i].GO.transform.position = new Vector3(.01f + bases[nomBase].buildings2[bullet[nom].tipRicochet - 100].posX / (float)100,
                                                                proTreeX[bases[nomBase].buildings2[bullet[nom].tipRicochet - 100].tip - 9].transform.position.y,
                                                                .01f + bases[nomBase].buildings2[bullet[nom].tipRicochet - 100].posZ / (float)100);
                  treeX[i].GO.transform.Rotate(0, 45, 0);
                  treeX[i].timeFlash = 1f;
                  treeX[i].groundFlash = Instantiate(proGroundFlash,
                                                      new Vector3(treeX[i].GO.transform.position.x,
                                                                   .05f,
                                                                   treeX[i].GO.transform.position.z),
                                                      Quaternion.identity);
                  treeX[i].groundFlash.SetActive(true);
                  // A building hit on the first segment moves the camera to the building. After
                  // bounces the camera stays where it is, and the VolumeFlash child is placed 16
                  // units from the building toward the camera, using the raw y of that offset as
                  // its height.
                  if (bullet[nom].ricochet <= 0) {
                     camMain.transform.position = new Vector3(camMainBattleX + treeX[i].GO.transform.position.x, camMainBattleY, camMainBattleZ + treeX[i].GO.transform.position.z);
                  }
                  else {
                     GameObject proVF = treeX[i].groundFlash.transform.Find("VolumeFlash").gameObject;
                     Vector3 vVF = 16f * Vector3.Normalize(camMain.transform.position - treeX[i].GO.transform.position);
                     proVF.transform.position = new Vector3(vVF.x + treeX[i].GO.transform.position.x,
                                                             vVF.y,
                                                             vVF.z + treeX[i].GO.transform.position.z);
                  }
                  stateMenu0 |= P_TREE;
                  // A hit on a building that is not currently rendered on screen plays at half
                  // volume.
                  if (treeX[i].GO.GetComponent<MeshRenderer>().isVisible) {
                     audio1.PlayOneShot(clip[0], xVolume[0] * volume / 10f);
                  }
                  else {
                     audio1.PlayOneShot(clip[0], .5f * xVolume[0] * volume / 10f);
                  }
                  break;
               }
            }
         }
         // Every finished bullet loses its object here, including one ending with tipRicochet 1
         // and a building hit with no free slot. GO is nulled so the field no longer refers to the
         // destroyed object.
         Destroy(bullet[nom].GO);
         bullet[nom].GO = null;
      }
   }
   /// <summary>
   /// Rotates v about the vertical axis by u radians and drops y; a positive u turns x toward z.
   /// For v = (1, 0, 0) and u = π/2 it returns (0, 0, 1).
   /// </summary>
   private Vector3 rotate(Vector3 v, double u) {
      double x1, z1;
      x1 = v.x * Math.Cos(u) - v.z * Math.Sin(u);
      z1 = v.x * Math.Sin(u) + v.z * Math.Cos(u);
      return new Vector3((float)x1, 0, (float)z1);
   }
   /// <summary>
   /// Fans out the arrow display from soldier id nom. For each of the 300 arrows it records how far
   /// the arrow reaches and whether it ends on a soldier, using the same three id ranges as
   /// traceBullet.
   /// </summary>
   private void setArrows(int nom) {
      Vector3 boxHalf = new Vector3(.0785f, 0, .0785f);

      if (nom < 1050) {
         arrows.transform.position = soldierBattle[nom - 1000].GO.transform.position;
         // The target's own collider is switched off during the casts so arrows starting inside it
         // do not report it as their hit. It is switched back on after the loop.
         soldierBattle[nom - 1000].GO.GetComponent<Collider>().enabled = false;
      }
      else if (nom >= 1100) {
         arrows.transform.position = soldierAlien[nom - 1100].GO.transform.position;
         soldierAlien[nom - 1100].GO.GetComponent<Collider>().enabled = false;
      }
      else {
         arrows.transform.position = soldierNeutral[nom - 1050].GO.transform.position;
         soldierNeutral[nom - 1050].GO.GetComponent<Collider>().enabled = false;
      }
      int nomCol;
      for (int i = 0; i < 75 * 4; i++) {
         // Each arrow is placed and activated before its cast, so the cast starts from its rest
         // point along its own forward.
         arrow[i].GO.transform.localPosition = new Vector3(0, 1.5f, 0);
         arrow[i].GO.SetActive(true);
         // A flat box 0.157 units wide in x and z is swept at most 8 units. step is the hit
         // distance counted in 0.4 unit lengths, so 2.0 units gives 5.
         if (Physics.BoxCast(arrow[i].GO.transform.position, boxHalf, arrow[i].GO.transform.forward, out hit, arrow[i].GO.transform.rotation, 8f)) {
            arrow[i].step = (int)Math.Round(hit.distance / .4f);
            try {
               nomCol = Int16.Parse(hit.collider.name);
            }
            catch (FormatException) {
               // A collider whose name is not a number counts as id 0, which is not a target.
               nomCol = 0;
            }
            if (nomCol >= 1000) {
               arrow[i].target = nomCol;
            }
            else {
               arrow[i].target = 0;
            }
         }
         else {
            // A miss gets 20 steps, which at 0.4 units each is the full 8 unit cast length.
            arrow[i].step = 20;
            arrow[i].target = 0;
         }
      }
      if (nom < 1050) {
         soldierBattle[nom - 1000].GO.GetComponent<Collider>().enabled = true;
      }
      else if (nom >= 1100) {
         soldierAlien[nom - 1100].GO.GetComponent<Collider>().enabled = true;
      }
      else {
         soldierNeutral[nom - 1050].GO.GetComponent<Collider>().enabled = true;
      }
      arrows.SetActive(true);
      stateMenu0 |= P_ARROW;
   }
   /// <summary>
   /// Works out whether the soldier's shot reaches a target below alienRand after at least
   /// one bounce, within maxRicochet bounces. A direct hit on any soldier, or a tip 9-14 building, gives
   /// false.
   /// </summary>
   private bool targetAlien(Soldier soldier, int maxRicochet) {
      int nomCol;
      Vector3 napr, pos;
      int ricochet = -1;
      int alienRand;
      // Four times out of five only ids below 1050 count, otherwise all below 1100.
      if (rnd.Next(0, 5) < 4) {
         alienRand = 1050;
      }
      else {
         alienRand = 1100;
      }
      // ricochet counts from -1, so after this decrement maxRicochet bounces are allowed.
      maxRicochet--;
      // The ray starts at the weapon object GOArmX[nomArm] and points along the soldier's yaw
      // converted with radDeg. Position and yaw are both rounded to hundredths, and the forward
      // direction is (sin yaw, 0, cos yaw).
      napr = new Vector3((float)(Math.Sin(Math.Round((soldier.GO.transform.eulerAngles.y * 100)) / 100 / radDeg)), 0,
                            (float)(Math.Cos(Math.Round((soldier.GO.transform.eulerAngles.y * 100)) / 100 / radDeg)));
      pos = new Vector3((float)Math.Round((soldier.GOArmX[nomArm].transform.position.x * 100)) / 100,
                              (float)Math.Round((soldier.GOArmX[nomArm].transform.position.y * 100)) / 100,
                              (float)Math.Round((soldier.GOArmX[nomArm].transform.position.z * 100)) / 100);
      // It ends because each pass returns or adds a bounce until ricochet reaches maxRicochet.
      for (; ; ) {
         // Each pass casts one straight segment. A miss or an unnumbered collider counts as id 0
         // and is bounced off like an obstacle. Unlike traceBullet, the reflected direction keeps
         // any vertical part and no soldier search is done.
         Physics.Raycast(pos, napr, out hit, 300);
         try {
            nomCol = Int16.Parse(hit.collider.name);
         }
         catch (Exception) {
            nomCol = 0;
         }
         if (nomCol >= 1000) {//Враг - цель
            if (ricochet >= 0) {//Это 2ой и  более раз
               if (nomCol >= alienRand) {//Это враг, а ищем институцию
                  return false;
               }
               else {//Это институция
                  return true;
               }
            }
            else {//Это первый раз
               return false;
            }
         }
         else if (nomCol >= 100 && bases[nomBase].buildings2[nomCol - 100].tip >= 9 && bases[nomBase].buildings2[nomCol - 100].tip <= 14) {
            return false;
         }
         else {//Препятствие - объект, или враг
            // With maxRicochet 3 the limit is 2 after the decrement. The rays with ricochet -1, 0
            // and 1 bounce, and the fourth ray, with ricochet 2, returns false unless it meets a
            // target, so four rays are cast in all.
            if (ricochet >= maxRicochet) {
               return false;
            }
            pos = hit.point;
            napr = Vector3.Reflect(napr, hit.normal);
            napr.Normalize();
            ricochet++;
         }
      }
   }
   /// <summary>
   /// Finds the first timer that has come due, reports only that one and returns, so one call sends
   /// at most one event. Bases are checked in slot order: building completion if fNotReady, then
   /// fHidden. After all bases, and only while message is inactive, come soldiers, then research,
   /// then products. Entries with idBase 0 are skipped. A zero ready or fHidden means no timer for
   /// buildings, hidden bases and soldiers. Research and product entries count on their ready value
   /// alone.
   /// </summary>
   private void checkReady() {
      int i, n;
      for (i = 0; i < 4; i++) {
         if (bases[i].idBase != 0) {
            if (bases[i].fNotReady) {
               for (n = 0; n < bases[i].countBuildings; n++) {
                  if (bases[i].buildings[n].ready > 0) {
                     if (bases[i].buildings[n].ready <= timeGame) {
                        // buildReadyBase is set to the base's idBase before each base event's send
                        // call; the soldier branch leaves it unchanged.
                        buildReadyBase = bases[i].idBase;
                        sendBuildReady();
                        return;
                     }
                  }
               }
            }
            if ((bases[i].fHidden > 0) && (bases[i].fHidden <= timeGame)) {
               buildReadyBase = bases[i].idBase;
               sendHiddenReady();
               return;
            }
         }
      }
      if (!message.activeSelf) {
         for (i = 0; i < maxSoldiers; i++) {
            if (soldiers[i].idBase != 0) {
               if (soldiers[i].ready != 0) {
                  if (soldiers[i].ready <= timeGame) {
                     sendSoldierReady();
                     return;
                  }
               }
            }
         }
      }

      if (!message.activeSelf) {
         for (i = 0; i < 4; i++) {
            if (bases[i].idBase != 0) {
               for (n = 0; n < bases[i].countResearch; n++) {
                  if (bases[i].research[n].ready <= timeGame) {
                     buildReadyBase = bases[i].idBase;
                     sendResearchReady();
                     return;
                  }
               }
            }
         }
      }
      if (!message.activeSelf) {
         for (i = 0; i < 4; i++) {
            if (bases[i].idBase != 0) {
               for (n = 0; n < bases[i].countProduct; n++) {
                  if (bases[i].product[n].ready <= timeGame) {
                     buildReadyBase = bases[i].idBase;
                     sendProductReady();
                     return;
                  }
               }
            }
         }
      }
   }
   /// <summary>
   /// Sets newTime to the earliest pending ready time, capped at timeGame plus 54000, which is 75 ×
   /// 720. It scans the timers checkReady uses: building times above zero on fNotReady bases, then,
   /// only while message is inactive, soldier times above zero and all research and product times.
   /// fHidden is not considered.
   /// </summary>
   private void checkSkipTime() {
      newTime = timeGame + 75 * 720;//новое время - 75 месяцев
      int i, n;
      for (i = 0; i < 4; i++) {
         if (bases[i].idBase != 0 && bases[i].fNotReady) {
            for (n = 0; n < bases[i].countBuildings; n++) {
               if (bases[i].buildings[n].ready > 0 && bases[i].buildings[n].ready < newTime) {
                  newTime = bases[i].buildings[n].ready;
               }
            }
            if (n < bases[i].countBuildings) {
               break;
            }
         }
      }
      if (!message.activeSelf) {
         for (i = 0; i < maxSoldiers; i++) {
            if (soldiers[i].idBase != 0 && soldiers[i].ready != 0 && soldiers[i].ready < newTime) {
               newTime = soldiers[i].ready;
            }
         }
      }
      if (!message.activeSelf) {
         for (i = 0; i < 4; i++) {
            if (bases[i].idBase != 0) {
               for (n = 0; n < bases[i].countResearch; n++) {
                  if (bases[i].research[n].ready < newTime) {
                     newTime = bases[i].research[n].ready;
                  }
               }
            }
         }
      }
      if (!message.activeSelf) {
         for (i = 0; i < 4; i++) {
            if (bases[i].idBase != 0) {
               for (n = 0; n < bases[i].countProduct; n++) {
                  if (bases[i].product[n].ready < newTime) {
                     newTime = bases[i].product[n].ready;
                  }
               }
            }
         }
      }
   }
   /// <summary>
   /// Formats a duration in game hours, with 24 hours a day, 720 hours (30 days) a month and 12
   /// months a year, and drops leading zero units. For example, 9000 gives 1 year, 0 months, 15
   /// days, 0 hours, and 50 gives 2 days, 2 hours. Each number is followed by its suffix from
   /// constString.
   /// </summary>
   private string strTime(uint time) {
      if (time >= 720 * 12) {
         return time / 720 / 12 + constString[124] + " " + (time / 720 % 12) + constString[75] + " " + (time / 24 % 30) + constString[76] + " " + (time % 24) + constString[77];
      }
      else if (time >= 720) {
         return time / 720 + constString[75] + " " + (time / 24 % 30) + constString[76] + " " + (time % 24) + constString[77];
      }
      else if (time >= 24) {
         return time / 24 + constString[76] + " " + (time % 24) + constString[77];
      }
      else {
         return time % 24 + constString[77];
      }
   }
   /// <summary>
   /// Menu view of the base: the camera sits at (115, 150, 106), pitched 45 degrees with yaw -135.
   /// It draws into the lower-left 67% of the screen and only between 100 and 450 units.
   /// </summary>
   private void setCamMenuBase() {
      camMain.transform.position = new Vector3(-35 + 150, 105 + 45, -44 + 150);
      // The rotation is reset first because Transform.Rotate is relative, so repeated calls of the
      // camera presets would otherwise add their rotations together.
      camMain.transform.rotation = Quaternion.identity;
      camMain.transform.Rotate(45, -135, 0);
      camera1.fieldOfView = 38f;
      camera1.rect = new Rect(0, 0, .67f, .67f);
      camera1.nearClipPlane = 100f;
      camera1.farClipPlane = 450;
   }
   /// <summary>
   /// Uses the same placement, viewport and clip range as setCamMenuBase. The field of view of 18
   /// instead of 38 narrows the view and enlarges the scene.
   /// </summary>
   private void setCamMenuBuild() {
      camMain.transform.position = new Vector3(-35 + 150, 105 + 45, -44 + 150);
      camMain.transform.rotation = Quaternion.identity;
      camMain.transform.Rotate(45, -135, 0);
      camera1.fieldOfView = 18f;
      camera1.rect = new Rect(0, 0, .67f, .67f);
      camera1.nearClipPlane = 100f;
      camera1.farClipPlane = 450;
   }
   /// <summary>
   /// Battle view: the camera sits at the camMainBattle offset itself, which traceBullet adds to a
   /// target's x and z to follow it. It uses the whole screen and draws between 20 and 200 units.
   /// </summary>
   private void setCamBattle() {
      camMain.transform.position = new Vector3(camMainBattleX,
                                                camMainBattleY,
                                                camMainBattleZ);
      camMain.transform.rotation = Quaternion.identity;
      camMain.transform.Rotate(45, -135, 0);
      camera1.fieldOfView = 20f;
      camera1.rect = new Rect(0, 0, 1f, 1f);
      camera1.nearClipPlane = 20f;
      camera1.farClipPlane = 200;
   }

   /// <summary>
   /// Shared trigger-enter handler. In stateMenu 0 the collider name is an id: below 100 it is a
   /// door in buildings, otherwise a buildings2 index plus 100. Names that are not numbers are
   /// ignored through the FormatException catch. In any other stateMenu the handler only counts
   /// overlaps for build placement.
   /// </summary>
   public void OnAllTriggerEnter(Collider col) {
      if (stateMenu == 0) {
         try {
            short nomCol = Int16.Parse(col.name);
            if (nomCol < 100) {//здания
               nomDoor = nomCol;
               if (bases[nomBase].buildings[nomDoor].tip < 128) {//не предохранитель
                  // The door counts only when stepInBattle parity matches the turn flags: even
                  // with neither TURN_HUMAN_BATTLE nor TURN_ALIEN_BATTLE set, or odd with either
                  // one set. The exit handler applies the same test, which keeps cs balanced.
                  if (((stepInBattle % 2 == 0) && ((state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) == 0)) || ((stepInBattle % 2 != 0) && ((state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) != 0))) {//мобиль в зоне своей базы
                     // cs counts units inside a door trigger; the exit handler decrements it and
                     // raises P_DOOR_CLOSE at zero.
                     bases[nomBase].buildings[nomDoor].cs++;
                     stateMenu0 |= P_DOOR_OPEN;
                  }
               }
            }
            else {//решетки
               nomFlash = (short)(nomCol - 100);
               // Tip 21 grids stop a moving unit where it stands, or stop a thrown grenade by
               // removing its Rigidbody, and start a 0.75 second flash.
               if (bases[nomBase].buildings2[nomFlash].tip == 21) {
                  if ((stateMenu0 & P_MOVE) != 0) {//мобиль
                     timeFlash = 3f / 4;
                     if (stepInBattle == 1) {
                        // Setting the NavMeshAgent destination to the current position stops the
                        // unit. stepInBattle 1 selects the soldierBattle unit; any other value
                        // selects the alien one.
                        soldierBattle[nomSoldier].nMAgent.destination = soldierBattle[nomSoldier].GO.transform.position;
                        soldierBattle[nomSoldier].timeFlash = 1f;
                        nomFlashSoldier = nomSoldier;
                     }
                     else {
                        soldierAlien[nomSoldierAlien].nMAgent.destination = soldierAlien[nomSoldierAlien].GO.transform.position;
                        soldierAlien[nomSoldierAlien].timeFlash = 1f;
                        nomFlashSoldier = nomSoldierAlien;
                     }
                     stateMenu0 |= P_EXPLOSION | P_FLASH;
                     audio1.PlayOneShot(clip[0], 3 * xVolume[0] * volume / 10f);
                  }
                  else if ((stateMenu0 & P_THROW) != 0) {//граната
                     timeFlash = 3f / 4;
                     Destroy(throwRB);
                     throwRB = null;
                     stateMenu0 |= P_EXPLOSION;
                     audio1.PlayOneShot(clip[0], 3 * xVolume[0] * volume / 10f);
                  }
               }
            }
         }
         catch (FormatException) { }
      }
      else {//World buildings and battle
         // buildObjectTrigger counts colliders overlapping the object being placed, and the put
         // button stays red while any remain.
         buildObjectTrigger++;
         menuBuildButtonPut.GetComponent<RawImage>().color = Color.red;
      }
   }
   /// <summary>
   /// Reverses OnAllTriggerEnter. Door counters go down under the same parity test, and the
   /// placement overlap count drops, turning the put button white again once nothing overlaps.
   /// </summary>
   public void OnAllTriggerExit(Collider col) {
      if (stateMenu == 0) {
         try {
            // nomDoor takes any numeric name, including ids of 100 and above, even though only
            // values below 100 are acted on.
            nomDoor = Int16.Parse(col.name);
            if (nomDoor < 100) {//здания
               if (bases[nomBase].buildings[nomDoor].tip < 128) {//не предохранитель
                  if (((stepInBattle % 2 == 0) && ((state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) == 0)) || ((stepInBattle % 2 != 0) && ((state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) != 0))) {//мобиль в зоне своей базы
                     bases[nomBase].buildings[nomDoor].cs--;
                     if (bases[nomBase].buildings[nomDoor].cs == 0) {
                        stateMenu0 |= P_DOOR_CLOSE;
                     }
                  }
               }
            }
         }
         catch (FormatException) { }
      }
      else {//World buildings and battle 
         buildObjectTrigger--;
         if (buildObjectTrigger <= 0) {
            menuBuildButtonPut.GetComponent<RawImage>().color = Color.white;
         }
      }
   }
}
