using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System;

#if UNITY_ADS
using UnityEngine.Advertisements;
#endif

public partial class TalbeVan : MonoBehaviour
{

    private void showMenuChoose()
    {
        int i, j, k, l;
        int nomIndex = 0;
        int tip;
        bool find;
        switch (menuChooseAct)
        {
            case 0:// Choose armor
                menuChooseButtonBack1.SetActive(true);

                // No armor
                menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameShield[0];
                menuChooseButtons[nomIndex].name = "0";
                menuChooseButtons[nomIndex].SetActive(true);
                nomIndex++;

                for (i = 0; i < bases[nomBase].countStore; i++)
                {
                    tip = (bases[nomBase].store[i].arm >> 8) & 0x3F;

                    if ((technology[tip - 1] & (int)Math.Pow(2, bases[nomBase].store[i].arm >> 14)) != 0)
                    {
                        if (((bases[nomBase].store[i].arm >> 8) & 0x3F) == 14)// hart
                        {

                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameShield[2]+" "+constString[139]+" m"+((bases[nomBase].store[i].arm >> 14) + 1);
                            menuChooseButtons[nomIndex].name = ""+(bases[nomBase].store[i].arm >> 8);
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;

                        }

                        if (((bases[nomBase].store[i].arm >> 8) & 0x3F) == 13)// titan
                        {

                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameShield[1] + " " + constString[139] + " m" + ((bases[nomBase].store[i].arm >> 14) + 1);
                            menuChooseButtons[nomIndex].name = "" + (bases[nomBase].store[i].arm >> 8);
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;

                        }
                    }
                }
                break;

            case 1:// Choose helicopter
                menuChooseButtonBack1.SetActive(true);

                k = nomBase;

                // Helicopters
                for (i = 0; i < 3; i++)
                {
                    if (helicopters[k].tip[i] != 0)
                    {
                        int count1 = 0;
                        int count2 = 0;

                        for (j = 0; j < maxSoldiers; j++)
                        {
                            if (soldiers[j].idBase == bases[k].idBase && soldiers[j].nomerHelicopter == i)
                            {
                                if ((soldiers[j].shield & 0x3F) < BASE_ROBOT_1) count1++;
                                else count2++;
                            }
                        }

                        menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                        menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                        menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameHelicopter[helicopters[k].tip[i] >> 14] + " " + (helicopters[k].tip[i] & 0x3FFF) + "  (" + count1 + "+" + count2 + ")";
                        menuChooseButtons[nomIndex].name = "" + i;
                        menuChooseButtons[nomIndex].SetActive(true);
                        nomIndex++;

                    }
                }

                // All soldiers
                menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[93];
                menuChooseButtons[nomIndex].name = "100";
                menuChooseButtons[nomIndex].SetActive(true);

                break;

            case 2:// Choose arm for battle
                menuChooseButtonBack2.SetActive(true);

                // Weapon in hand
                if (soldierBattle[nomSoldier].arm[0] != 0 && ((technology[(soldierBattle[nomSoldier].arm[0] >> 8 & 0x3F) - 1] & (int)(Math.Pow(2, soldierBattle[nomSoldier].arm[0] >> 14))) != 0))
                {
                    switch (soldierBattle[nomSoldier].arm[0] >> 8 & 0x3F)
                    {
                        case 1:// gatlinggun*
                        case 17:// hargatlinggun*
                        case 33:// titangatlinggun*
                        case 51:// alfagatlinggun*
                            if ((soldierBattle[nomSoldier].arm[0] & 0xFF) > 0)
                            {
                                menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                                menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                                menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[94]+" ["+timeArm[0]+"]";
                                menuChooseButtons[nomIndex].name = "0";
                                menuChooseButtons[nomIndex].SetActive(true);
                                nomIndex++;
                            }

                            if ((soldierBattle[nomSoldier].arm[0] & 0xFF) > 1)
                            {
                                menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                                menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                                menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[95]+" ["+timeArm[0]*1.5f+"]";
                                menuChooseButtons[nomIndex].name = "1";
                                menuChooseButtons[nomIndex].SetActive(true);
                                nomIndex++;
                            }
                            break;
                        case 3:// laserpistol
                        case 19:// harlaserpistol
                        case 35:// titanlaserpistol
                        case 53:// alfalaserpistol
                            if ((soldierBattle[nomSoldier].arm[0] & 0xFF) > 0)
                            {
                                menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                                menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                                menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[94] + " [" + timeArm[1] + "]";
                                menuChooseButtons[nomIndex].name = "0";
                                menuChooseButtons[nomIndex].SetActive(true);
                                nomIndex++;
                            }
                            break;
                        case 5:// lasergun*
                        case 21:// harlasergun*
                        case 37:// titanlasergun*
                        case 55:// alfalasergun*
                            if ((soldierBattle[nomSoldier].arm[0] & 0xFF) > 0)
                            {
                                menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                                menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                                menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[94] + " [" + timeArm[2] + "]";
                                menuChooseButtons[nomIndex].name = "0";
                                menuChooseButtons[nomIndex].SetActive(true);
                                nomIndex++;
                            }

                            if ((soldierBattle[nomSoldier].arm[0] & 0xFF) > 4)
                            {
                                menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                                menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                                menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[96] + " [" + timeArm[2] * 1.5f + "]";
                                menuChooseButtons[nomIndex].name = "1";
                                menuChooseButtons[nomIndex].SetActive(true);
                                nomIndex++;
                            }
                            break;
                        case 7:// rocketlauncher
                        case 39:// alfarocketlauncher
                            if ((soldierBattle[nomSoldier].arm[0] & 0xFF) > 3)
                            {
                                menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                                menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                                menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[97] + " ["+timeArm[3]+"]";
                                menuChooseButtons[nomIndex].name = "0";
                                menuChooseButtons[nomIndex].SetActive(true);
                                nomIndex++;
                            }

                            if ((soldierBattle[nomSoldier].arm[0] & 0xFF) > 6)
                            {
                                menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                                menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                                menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[98] + " ["+timeArm[3]*1.5f+"]";
                                menuChooseButtons[nomIndex].name = "1";
                                menuChooseButtons[nomIndex].SetActive(true);
                                nomIndex++;
                            }
                            break;
                        case 9:// lazergun*
                        case 41:// alfalazergun*
                            if ((soldierBattle[nomSoldier].arm[0] & 0xFF) > 0)
                            {
                                menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                                menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                                menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[94] + " [" + timeArm[4] + "]";
                                menuChooseButtons[nomIndex].name = "0";
                                menuChooseButtons[nomIndex].SetActive(true);
                                nomIndex++;
                            }
                            break;
                        case 11:// eyeray
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[99] + " ["+timeArm[5]+"]";
                            menuChooseButtons[nomIndex].name = "0";
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;
                            break;
                        case 12:// autocannon
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[100] + " ["+(48 - 4*(soldierBattle[nomSoldier].arm[0] >> 14))+"]";
                            menuChooseButtons[nomIndex].name = "0";
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;
                            break;
                        case 15:// eyerayalfa
                        case 43:// lasergunalfa
                            if ((soldierBattle[nomSoldier].arm[0] & 0xFF) > 2)
                            {
                                menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                                menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                                menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[96] + " [" + timeArm[4] + "]";
                                menuChooseButtons[nomIndex].name = "1";
                                menuChooseButtons[nomIndex].SetActive(true);
                                nomIndex++;
                            }
                            break;
                        case 52:// zweller
                            break;
                        case 54:// ionestrelet
                            break;
                    }

                    // Granad
                    for (i = 3; i < 12; i++)
                    {
                        if (((soldierBattle[nomSoldier].arm[0] >> 8) + 1) == (soldierBattle[nomSoldier].arm[i] >> 8))
                        {
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[101] + " [20]";
                            menuChooseButtons[nomIndex].name = "3";
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;

                            break;
                        }
                    }
                }

                // Knife
                if ((soldierBattle[nomSoldier].arm[0] >> 8 & 0x3F) > 0)
                {
                    menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                    menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                    menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[102] + " [18]";
                    menuChooseButtons[nomIndex].name = "2";
                    menuChooseButtons[nomIndex].SetActive(true);
                    nomIndex++;
                }

                // Hands
                menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[103] + " [24]";
                menuChooseButtons[nomIndex].name = "4";
                menuChooseButtons[nomIndex].SetActive(true);
                nomIndex++;

                break;

            case 3:// Change arm in battle
                menuChooseButtonBack2.SetActive(true);

                for (i = 1; i < 3; i++)
                {
                    tip = soldierBattle[nomSoldier].arm[i] >> 8 & 0x3F;
                    k = (soldierBattle[nomSoldier].arm[i] >> 14) + 1;

                    switch (tip)
                    {
                        case 52:// zweller
                            break;
                        case 54:// ionestrelet
                            break;
                        case 0:
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameArm[tip];
                            menuChooseButtons[nomIndex].name = "" + i;
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;

                            break;
                        case 1:
                        case 3:
                        case 5:
                        case 7:
                        case 9:
                        case 15:
                        case 17:
                        case 19:
                        case 21:
                        case 33:
                        case 35:
                        case 37:
                        case 39:
                        case 41:
                        case 43:
                        case 51:
                        case 53:
                        case 55:
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameArm[tip] + " m" + k + "  amm " + (soldierBattle[nomSoldier].arm[i] & 0xFF);
                            menuChooseButtons[nomIndex].name = "" + i;
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;

                            break;
                        case 11:// eyeray
                        case 12:// autocannon
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameArm[tip] + " m" + k;
                            menuChooseButtons[nomIndex].name = "" + i;
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;

                            break;
                    }
                }

                // Granad
                for (i = 3; i < 12; i++)
                {
                    tip = soldierBattle[nomSoldier].arm[i] >> 8 & 0x3F;
                    k = (soldierBattle[nomSoldier].arm[i] >> 14) + 1;

                    switch (tip)
                    {
                        case 23:
                        case 32:
                        case 63:
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameArm[tip] + " m" + k + " x" + (soldierBattle[nomSoldier].arm[i] & 0xFF);
                            menuChooseButtons[nomIndex].name = "" + i;
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;

                            break;
                        case 24:
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameArm[tip] + " m" + k;
                            menuChooseButtons[nomIndex].name = "" + i;
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;

                            break;
                    }
                }
                break;

            case 4:// Take object in battle
                menuChooseButtonBack2.SetActive(true);

                for (i = 0; i < countGround; i++)
                {
                    if (Math.Pow(soldierBattle[nomSoldier].GO.transform.position.x - (float)(ground[i].posX) / 100, 2) + Math.Pow(soldierBattle[nomSoldier].GO.transform.position.z - (float)(ground[i].posZ) / 100, 2) > 2)
                        continue;

                    tip = ground[i].arm >> 8 & 0x3F;
                    k = (ground[i].arm >> 14) + 1;

                    switch (tip)
                    {
                        case 1:
                        case 3:
                        case 5:
                        case 7:
                        case 9:
                        case 15:
                        case 17:
                        case 19:
                        case 21:
                        case 33:
                        case 35:
                        case 37:
                        case 39:
                        case 41:
                        case 43:
                        case 51:
                        case 53:
                        case 55:
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameArm[tip] + " m" + k + "  amm " + (ground[i].arm & 0xFF);
                            menuChooseButtons[nomIndex].name = "" + i;
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;
                            break;
                        case 11:// eyeray
                        case 12:// autocannon
                        case 24:
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameArm[tip] + " m" + k;
                            menuChooseButtons[nomIndex].name = "" + i;
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;
                            break;
                        case 23:
                        case 32:
                        case 63:
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameArm[tip] + " m" + k + " (" + (ground[i].arm & 0xFF) + "x+" + (((ground[i].arm >> 14) + 2) * 5) + ")";
                            menuChooseButtons[nomIndex].name = "" + i;
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;
                            break;
                        case 2:
                        case 4:
                        case 6:
                        case 8:
                        case 10:
                        case 16:
                        case 18:
                        case 20:
                        case 22:
                        case 34:
                        case 36:
                        case 38:
                        case 40:
                        case 42:
                        case 44:
                        case 52:
                        case 54:
                        case 56:
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[104] + " "+ nameArm[tip - 1] + " m" + k;
                            menuChooseButtons[nomIndex].name = "" + i;
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;
                            break;
                        case 31:// mininuke
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            if ((((ground[i].arm & 0xFF) < 128) && ((state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) != 0)) || (((ground[i].arm & 0xFF) >= 128) && ((state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) == 0)))
                            {

                                for (j = 0; j < maxSoldierBase; j++)
                                {
                                    if ((soldierBattle[j].idSoldier & 0xFF) == (ground[i].arm & 0x7F))
                                    {

                                        menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = names[soldierBattle[j].idSoldier >> 8] + " " + familes[soldierBattle[j].idSoldier & 0xFF];

                                        break;
                                    }
                                }
                            }
                            else
                            {

                                menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[105];
                            }

                            menuChooseButtons[nomIndex].name = "" + i;
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;

                            break;
                    }
                }

                break;

            case 5:// Choose helicopter for battle
                menuChooseButtonBack1.SetActive(true);

                // Helicopters
                for (k = 0; k < 4; k++)
                {
                    if (bases[k].idBase != 0 && bases[k].fHidden == 0)
                    {
                        for (i = 0; i < 3; i++)
                        {
                            if (helicopters[k].tip[i] != 0)
                            {
                                int count1 = 0;
                                int count2 = 0;

                                for (j = 0; j < maxSoldiers; j++)
                                {
                                    if (soldiers[j].idBase == bases[k].idBase && soldiers[j].nomerHelicopter == i)
                                    {
                                        if ((soldiers[j].shield & 0x3F) < BASE_ROBOT_1) count1++;
                                        else count2++;
                                    }
                                }

                                if (count1 > 0)
                                {
                                    menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                                    menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                                    menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameHelicopter[helicopters[k].tip[i] >> 14] + " " + (helicopters[k].tip[i] & 0x3FFF) + "  (" + count1 + "+" + count2 + ")";
                                    menuChooseButtons[nomIndex].name = "" + (3 * k + i);
                                    menuChooseButtons[nomIndex].SetActive(true);
                                    nomIndex++;
                                }
                            }
                        }
                    }
                }

                if (nomIndex == 0)
                {
                    menuChooseButtonBack1.SetActive(false);
                    showMessage(constString[5], 0, 0);//"All helicopters are destroyed"
                    hiddenMenuBattle();
                    showMenuBases();
                    return;
                }

                break;

            case 6:// Choose tech
                menuChooseButtonBack1.SetActive(true);

                // Arm from store
                for (i = 0; i < bases[nomBase].countStore; i++)
                {
                    tip = (bases[nomBase].store[i].arm >> 8) & 0x3F;
                    if (tip != 31 && ((technology[tip - 1] & (int)Math.Pow(2, bases[nomBase].store[i].arm >> 14)) == 0))
                    {
                        find = true;

                        for (j = 0; j < 4; j++)
                        {
                            if (bases[j].idBase != 0)
                            {
                                for (k = 0; k < bases[j].countResearch; k++)
                                {
                                    if (bases[j].research[k].tip == (bases[nomBase].store[i].arm >> 8))
                                    {
                                        find = false;
                                        break;
                                    }
                                }
                            }

                            if (!find) break;
                        }

                        if (find)
                        {
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text ="Artefact "+ nameArm[tip]+" m"+((bases[nomBase].store[i].arm >> 14)+1);
                            menuChooseButtons[nomIndex].name = ""+(256+(bases[nomBase].store[i].arm >> 8));
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;
                        }
                    }
                }

                // Tech
                for (i = 0; i < 63; i++)
                {
                    if (i == 30) continue;

                    find = false;

                    if (technology[i] != 0 && technology[i] != 15)
                    {
                        j = 1;
                        l = 0;
                        while (j < 8)
                        {
                            if ((technology[i] & j) == 0) break;

                            j <<= 1;
                            l++;
                        }

                        find = true;
                    }
                    else
                    {
                        if (technology[i] == 0)
                        {
                            l = 0;

                            switch (i)
                            {
                                case 16:
                                    if (technology[0] == 15 && technology[24] != 0) find = true;
                                    break;
                                case 17:
                                    if (technology[1] == 15 && technology[24] != 0) find = true;
                                    break;
                                case 18:
                                    if (technology[2] == 15 && technology[16] != 0) find = true;
                                    break;
                                case 19:
                                    if (technology[3] == 15 && technology[17] != 0) find = true;
                                    break;
                                case 20:
                                    if (technology[4] == 15 && technology[18] != 0) find = true;
                                    break;
                                case 21:
                                    if (technology[5] == 15 && technology[19] != 0) find = true;
                                    break;
                                case 24:
                                    if (technology[12] == 15) find = true;
                                    break;
                                case 25:
                                    if (technology[13] == 15 && technology[24] != 0) find = true;
                                    break;
                                case 26:
                                    if (technology[6] == 15 && technology[24] != 0) find = true;
                                    break;
                                case 27:
                                    if (technology[7] == 15 && technology[24] != 0) find = true;
                                    break;
                                case 28:
                                    if (technology[14] == 15 && technology[25] != 0) find = true;
                                    break;
                                case 29:
                                    if (technology[15] == 15 && technology[25] != 0) find = true;
                                    break;
                                case 31:
                                    if (technology[22] == 15) find = true;
                                    break;

                                case 32:
                                    if (technology[16] == 15) find = true;
                                    break;
                                case 33:
                                    if (technology[17] == 15) find = true;
                                    break;
                                case 34:
                                    if (technology[18] == 15 && technology[32] != 0) find = true;
                                    break;
                                case 35:
                                    if (technology[19] == 15 && technology[33] != 0) find = true;
                                    break;
                                case 36:
                                    if (technology[20] == 15 && technology[34] != 0) find = true;
                                    break;
                                case 37:
                                    if (technology[21] == 15 && technology[35] != 0) find = true;
                                    break;
                                case 38:
                                    if (technology[7] == 15 && technology[36] != 0) find = true;
                                    break;
                                case 39:
                                    if (technology[8] == 15 && technology[37] != 0) find = true;
                                    break;
                                case 40:
                                    if (technology[9] == 15 && technology[38] != 0) find = true;
                                    break;
                                case 41:
                                    if (technology[10] == 15 && technology[39] != 0) find = true;
                                    break;
                                case 42:
                                    if (technology[15] == 15 && technology[40] != 0) find = true;
                                    break;
                                case 43:
                                    if (technology[16] == 15 && technology[41] != 0) find = true;
                                    break;

                                case 44:
                                    if (technology[24] == 15) find = true;
                                    break;
                                case 45:
                                    if (technology[25] == 15 && technology[44] != 0) find = true;
                                    break;
                                case 46:
                                    if (technology[26] == 15 && technology[44] != 0) find = true;
                                    break;
                                case 47:
                                    if (technology[27] == 15 && technology[44] != 0) find = true;
                                    break;
                                case 48:
                                    if (technology[28] == 15 && technology[45] != 0) find = true;
                                    break;
                                case 49:
                                    if (technology[29] == 15 && technology[45] != 0) find = true;
                                    break;

                                case 50:
                                    if (technology[32] == 15) find = true;
                                    break;
                                case 51:
                                    if (technology[33] == 15) find = true;
                                    break;
                                case 52:
                                    if (technology[34] == 15 && technology[50] != 0) find = true;
                                    break;
                                case 53:
                                    if (technology[35] == 15 && technology[51] != 0) find = true;
                                    break;
                                case 54:
                                    if (technology[36] == 15 && technology[52] != 0) find = true;
                                    break;
                                case 55:
                                    if (technology[37] == 15 && technology[53] != 0) find = true;
                                    break;

                                case 56:
                                    if (technology[44] == 15) find = true;
                                    break;
                                case 57:
                                    if (technology[45] == 15 && technology[56] != 0) find = true;
                                    break;

                                case 58:
                                    if (technology[56] == 15 && technology[54] != 0) find = true;
                                    break;

                                case 59:
                                    if (technology[56] == 15 && technology[55] != 0) find = true;
                                    break;

                                case 60:
                                    if (technology[57] == 15 && technology[54] != 0) find = true;
                                    break;

                                case 61:
                                    if (technology[57] == 15 && technology[55] != 0) find = true;
                                    break;
                            }
                        }
                        else continue;
                    }

                    if (!find) continue;

                    for (j = 0; j < 4; j++)
                    {
                        if (bases[j].idBase != 0)
                        {
                            for (k = 0; k < bases[j].countResearch; k++)
                            {
                                if (bases[j].research[k].tip == (i + 1 + (l << 6)))
                                {
                                    find = false;
                                    break;
                                }
                            }
                        }

                        if (!find) break;
                    }

                    if (find)
                    {
                        menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                        menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                        menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = "Technology " + nameArm[i + 1] + " m"+(l+1);
                        menuChooseButtons[nomIndex].name = "" + (i + 1 + (l << 6));
                        menuChooseButtons[nomIndex].SetActive(true);
                        nomIndex++;
                    }
                }

                i = 30;// mininuke
                if (technology[i] != 255)
                {
                    j = 1;
                    l = 0;

                    while (j < 128)
                    {
                        if ((technology[i] & j) == 0) break;

                        j <<= 1;
                        l++;
                    }

                    find = true;
                    for (j = 0; j < 4; j++)
                    {
                        if (bases[j].idBase != 0)
                        {
                            for (k = 0; k < bases[j].countResearch; k++)
                            {
                                if (bases[j].research[k].tip == (i + 1))
                                {
                                    find = false;
                                    break;
                                }
                            }
                        }

                        if (!find) break;
                    }

                    if (find)
                    {
                        menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                        menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                        if (l > 0)
                        {
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[69] + " +" + (10*l);
                        }
                        else
                        {
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[83];
                        }
                        menuChooseButtons[nomIndex].name = "" + (i+1);
                        menuChooseButtons[nomIndex].SetActive(true);
                        nomIndex++;
                    }
                }

                break;

            case 7:// Choose arm for production
                menuChooseButtonBack1.SetActive(true);

                for (i = 1; i < 64; i++)
                {
                    if (technology[i - 1] != 0)
                    {
                        if (countProduct[i] > 1 || (i == BASE_TANK_0_TRACK && (technology[26] != 0 && technology[27] != 0)) || (i == BASE_TANK_0_SIDE && (technology[28] != 0 && technology[29] != 0)) || (i == BASE_TANK_2_TRACK && (technology[46] != 0 && technology[47] != 0)) || (i == BASE_TANK_2_SIDE && (technology[48] != 0 && technology[49] != 0)) || (i == BASE_TANK_4_TRACK && (technology[58] != 0 && technology[59] != 0)) || (i == BASE_TANK_4_SIDE && (technology[60] != 0 && technology[61] != 0)))
                        {
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameArm[i];
                            menuChooseButtons[nomIndex].name = "" + i;
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;
                        }
                    }
                }

                break;

            case 8:// Choose deydstvie
                menuChooseButtonBack1.SetActive(true);

                for (k = 0; k < 4; k++)
                {
                    if (bases[k].idBase != 0 && k != nomBase)
                    {
                        menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                        menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                        menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = bases[k].name;
                        menuChooseButtons[nomIndex].name = "" + k;
                        menuChooseButtons[nomIndex].SetActive(true);
                        nomIndex++;
                    }
                }

                break;

                // Found base
            case 9:
                menuChooseButtonBack1.SetActive(true);

                for (i = 0; i < countSearchBase; i++)
                {
                    menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                    menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                    menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameTipBase[searchBase[i].tip-1] + ": " + searchBase[i].name;
                    menuChooseButtons[nomIndex].name = "" + i;
                    menuChooseButtons[nomIndex].SetActive(true);
                    nomIndex++;
                }

                break;

            case 10:// Choose medikit in battle
                menuChooseButtonBack2.SetActive(true);

                for (i = 3; i < 12; i++)
                {
                    if ((soldierBattle[nomSoldier].arm[i] >> 8 & 0x3F) == 23)
                    {
                        menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                        menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                        menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameArm[23] + " m" + ((soldierBattle[nomSoldier].arm[i] >> 14) + 1);
                        menuChooseButtons[nomIndex].name = "" + i;
                        menuChooseButtons[nomIndex].SetActive(true);
                        nomIndex++;
                    }
                }

                break;

            case 11:// Choose medikit use in battle
                menuChooseButtonBack2.SetActive(true);

                // Use medikit
                menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[158] + " [10]";
                menuChooseButtons[nomIndex].name = "0";
                menuChooseButtons[nomIndex].SetActive(true);
                nomIndex++;

                // Take medikit
                menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[159] + " ("+(soldierBattle[nomSoldier].arm[nomMediKit] & 0xFF)+"x+" +(((soldierBattle[nomSoldier].arm[nomMediKit] >> 14) + 2) * 5)+") [20]";
                menuChooseButtons[nomIndex].name = "1";
                menuChooseButtons[nomIndex].SetActive(true);

                break;

            case 12:// Choose patient for medikit in battle
                menuChooseButtonBack2.SetActive(true);

                for (i = 0; i < countGround; i++)
                {
                    if (Math.Pow(soldierBattle[nomSoldier].GO.transform.position.x - (float)(ground[i].posX)/100, 2) + Math.Pow(soldierBattle[nomSoldier].GO.transform.position.z - (float)(ground[i].posZ)/100, 2) > 2)
                        continue;

                    tip = ground[i].arm >> 8 & 0x3F;

                    if (tip != 31) continue;

                    menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                    menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                    if ((((ground[i].arm & 0xFF) < 128) && ((state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) != 0)) || (((ground[i].arm & 0xFF) >= 128) && ((state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) == 0)))
                    {
                        for (j = 0; j < maxSoldierBase; j++)
                        {
                            if ((soldierBattle[j].idSoldier & 0xFF) == (ground[i].arm & 0x7F))
                            {
                                menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = names[soldierBattle[j].idSoldier >> 8] + " " + familes[soldierBattle[j].idSoldier & 0xFF];

                                menuChooseButtons[nomIndex].name = "" + j;

                                break;
                            }
                        }
                    }

                    menuChooseButtons[nomIndex].SetActive(true);
                    nomIndex++;

                }

                break;

            case 13:// Choose model of arm for production
                menuChooseButtonBack1.SetActive(true);

                l = 0x80;
                k = 7;
                while (l > 0)
                {
                    i = soldierSetArm;

                    if ((technology[i - 1] & l) != 0)
                    {
                        if (countProduct[i] > 1 || (i == BASE_TANK_0_TRACK && ((technology[26] & l) != 0 && (technology[27] & l) != 0)) || (i == BASE_TANK_0_SIDE && ((technology[28] & l) != 0 && (technology[29] & l) != 0)) || (i == BASE_TANK_2_TRACK && ((technology[46] & l) != 0 && (technology[47] & l) != 0)) || (i == BASE_TANK_2_SIDE && ((technology[48] & l) != 0 && (technology[49] & l) != 0)) || (i == BASE_TANK_4_TRACK && ((technology[58] & l) != 0 && (technology[59] & l) != 0)) || (i == BASE_TANK_4_SIDE && ((technology[60] & l) != 0 && (technology[61] & l) != 0)))
                        {
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = countProduct[i] + "x " + nameArm[i]+ " m" + (k + 1);
                            menuChooseButtons[nomIndex].name = "" + (i + (k << 6));
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;
                        }
                    }

                    l >>= 1;
                    k--;
                }

                break;

            case 14:// Choose Info
                menuChooseButtonBack1.SetActive(true);

                for (i = 0; i < menuInfo1Names.Length; i++)
                {
                    menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                    menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                    menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = menuInfo1Names[i];
                    menuChooseButtons[nomIndex].name = "" + i;
                    menuChooseButtons[nomIndex].SetActive(true);
                    nomIndex++;
                }


                break;

            case 15:// Choose Info2
                menuChooseButtonBack1.SetActive(true);

                switch (menuinfo1)
                {
                    case 0:// bases

                        for (i = 0; i < nameTipBase.Length; i++)
                        {
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameTipBase[i];
                            menuChooseButtons[nomIndex].name = "" + i;
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;
                        }

                        break;
                    case 1:// Oblects

                        menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                        menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                        menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[57];
                        menuChooseButtons[nomIndex].name = "" + 0;
                        menuChooseButtons[nomIndex].SetActive(true);
                        nomIndex++;

                        for (i = 1; i < nameOblect.Length; i++)
                        {
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameOblect[i];
                            menuChooseButtons[nomIndex].name = "" + i;
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;
                        }

                        break;
                    case 2:// Helicopters

                        for (i = 1; i < nameHelicopter.Length; i++)
                        {
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameHelicopter[i];
                            menuChooseButtons[nomIndex].name = "" + i;
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;
                        }

                        break;
                    case 3:// Soldiers

                        for (i = 0; i < menuInfo2Battles.Length; i++)
                        {
                            menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                            menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                            menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = menuInfo2Battles[i];
                            menuChooseButtons[nomIndex].name = "" + i;
                            menuChooseButtons[nomIndex].SetActive(true);
                            nomIndex++;
                        }

                        break;
                    case 4:// Arms
                        for (i = 1; i < 64; i++)
                        {
                            if (technology[i - 1] != 0)
                            {

                                menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                                menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                                if (i != 31)
                                {
                                    menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = nameArm[i];
                                }
                                else
                                {
                                    menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[83];
                                }
                                menuChooseButtons[nomIndex].name = "" + i;
                                menuChooseButtons[nomIndex].SetActive(true);
                                nomIndex++;
                            }
                        }

                        break;
                }

                break;

            case 16:// What Choose
                for (i = 0; i < 2; i++)
                {
                    menuChooseButtons[nomIndex] = Instantiate(menuChooseButton, Vector3.zero, Quaternion.identity);
                    menuChooseButtons[nomIndex].transform.SetParent(menuChooseContent.transform, false);
                    menuChooseButtons[nomIndex].transform.Find("Text").gameObject.GetComponent<Text>().text = constString[136+i];
                    menuChooseButtons[nomIndex].name = "" + (i+2*soldierSetArm);
                    menuChooseButtons[nomIndex].SetActive(true);
                    nomIndex++;
                }

                break;
        }

        menuChooseScroll.verticalNormalizedPosition = 1;
        menuChoose.SetActive(true);
    }
}
