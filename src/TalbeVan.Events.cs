/*
 * Receives the end-of-action notifications of this class and turns each into its follow-up: button
 * presses go on to eventButton, and strikes, throws, shocks and steps get sounds, stopped
 * animations and server messages. The acting soldier is picked the same way throughout:
 * soldierBattle[nomSoldier] while stepInBattle is positive, otherwise
 * soldierAlien[nomSoldierAlien]. ThrowEnd turns the held weapon into a separate physics object
 * kept in throwObject and throwArm. FallEnd resets the battle state once one side's occupied slots
 * all have full health.
 */
using System;
using UnityEngine;

// Шарик электрический

public partial class TalbeVan : MonoBehaviour
{

    public void DownButton(int nomButton)
    {
        Debug.Log("DownButton " + nomButton);
        eventButton.DownButton(nomButton);
    }

    public void UpButton(int nomButton)
    {
        Debug.Log("UpButton " + nomButton);
        eventButton.UpButton(nomButton);
    }

    public void HackEnd()
    {
        // kolFire counts the strikes still pending, so the soldier is stopped and the server told
        // only when the last one ends; with a count of 3, the first two calls just play a sound.
        kolFire--;
        if (kolFire == 0)
        {
            if (stepInBattle > 0)
            {
                setAnim(soldierBattle[nomSoldier], STOP);
            }
            else
            {
                setAnim(soldierAlien[nomSoldierAlien], STOP);
            }
            sendBattleHack();  // Отправить информацию на сервер
        }
        // Sound volume is xVolume times volume over ten; for example, xVolume 1 and volume 5 give
        // 0.5.
        if (nomDismantleObject >= 0) audio1.PlayOneShot(clip[3], xVolume[3] * volume / 10f);
        else audio1.PlayOneShot(clip[4], xVolume[4] * volume / 10f);
    }

    // Бросание оружия
    public void ThrowEnd()
    {
        short nMesh = 0;
        Soldier soldat;

        if (stepInBattle > 0)
        {
            soldat = soldierBattle[nomSoldier];
        }
        else
        {
            soldat = soldierAlien[nomSoldierAlien];
        }

        // Only one thrown weapon exists at a time, so the one from an earlier throw is removed
        // first.
        if (throwObject != null)
            Destroy(throwObject);

        // Bits 8 to 13 of the weapon code choose the mesh; a code not listed keeps mesh 0.
        switch ((soldat.arm[0] >> 8) & 63)
        {
            case 1:
            case 17:
            case 33:
            case 51:
                nMesh = 0;
                break;

            case 3:
            case 19:
            case 35:
            case 53:
                nMesh = 1;
                break;

            case 5:
            case 21:
            case 37:
            case 55:
                nMesh = 2;
                break;

            case 7:
            case 39:
                nMesh = 3;
                break;

            case 9:    // Меч одноручный
            case 41:   // Топор
                nMesh = 4;
                break;

            case 11:   // Алебарда
                nMesh = 5;
                break;

            case 12:   // Посох
                nMesh = 6;
                break;

            case 15:   // Копье
            case 43:   // Рогатина
                nMesh = 7;
                break;
        }
        throwObject = Instantiate(soldat.GOArm[nMesh], soldat.GOArm[nMesh].transform.position, soldat.GOArm[nMesh].transform.rotation);
        throwObject.SetActive(true);
        throwObject.transform.localScale = new Vector3(1f, 1f, 1f);
        // Unity needs a convex MeshCollider on an object with a non-kinematic Rigidbody.
        throwObject.AddComponent<MeshCollider>().convex = true;
        throwRB = throwObject.AddComponent<Rigidbody>();
        throwRB.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
        throwRB.interpolation = RigidbodyInterpolation.Interpolate;
        // The throw follows the soldier's yaw; at yaw 0 the velocity is (0, 2, 5), forward and
        // slightly up, and the spin (300, 0, 0) is about the axis across the throw.
        throwRB.velocity = 5f * new Vector3((float)Math.Sin(soldat.GO.transform.eulerAngles.y / radDeg), +0.4f, (float)Math.Cos(soldat.GO.transform.eulerAngles.y / radDeg));
        throwRB.angularVelocity = 300f * new Vector3((float)Math.Cos(soldat.GO.transform.eulerAngles.y / radDeg), 0, -(float)Math.Sin(soldat.GO.transform.eulerAngles.y / radDeg));
        // The weapon code is kept in throwArm before the hand is emptied and setArm redraws the
        // soldier unarmed.
        throwArm = soldat.arm[0];
        soldat.arm[0] = 0;
        setArm(soldat);
        setAnim(soldat, STOP);
        throwObject.AddComponent<Collisions>();
    }

    public void StepEnd()
    {
        audio1.PlayOneShot(clip[1], xVolume[1] * volume / 10f);
    }

    // Бросание тела закончено
    public void FallEnd()
    {
        int i;

        bool bRes = true;
        // The mask 0xFBFF clears only the bit 0x0400 of stateMenu0.
        stateMenu0 &= 0xFBFF;
        // An idBase of 0 marks an empty slot; if every filled slot, or none, has full health, bRes
        // stays true.
        for (i = 0; i < maxSoldierBase; i++)
        {
            if (soldierBattle[i].idBase == 0) continue;
            if (soldierBattle[i].health < soldierBattle[i].healthMax)
            {
                bRes = false;
                break;
            }
        }
        if (bRes)
        {
            // Bits 4 and 8 of state mark a battle with a player, whose end comes from the server;
            // only then is the state left untouched.
            if ((state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) == 0)    // Если бой не закончен
            {
                state = 0;
                nomBase = 0;
            }
            return;
        }

        // The same test is repeated for the alien side.
        bRes = true;
        for (i = 0; i < maxSoldierBase; i++)
        {
            if (soldierAlien[i].idBase == 0) continue;
            if (soldierAlien[i].health < soldierAlien[i].healthMax)
            {
                bRes = false;
                break;
            }
        }
        if (bRes)
        {
            if ((state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) == 0)    // Если бой не закончен
            {
                state = 0;
                nomBase = 0;
            }
            return;
        }
    }

    public void ShockerEnd()
    {
        if (stepInBattle > 0)
            setAnim(soldierBattle[nomSoldier], STOP);
        else
            setAnim(soldierAlien[nomSoldierAlien], STOP);

        // The animation stops before the shock is reported to the server, as in HackEnd.
        sendBattleShocker(); // Отправить информацию на сервер
    }

    public void setCam(int nom)
    {
        fCamField = nom;
    }



}
