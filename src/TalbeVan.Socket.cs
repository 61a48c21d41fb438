using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;
using System.Runtime.InteropServices; // DllImport
using System.Net.Sockets;
#if UNITY_IPHONE
using System.Security.Authentication;
#endif


#if UNITY_EDITOR
using UnityEditor;
#endif

using System.Collections;





public partial class TalbeVan : MonoBehaviour
{
	private void sendSocket(int unit, int command)
	{ // открытие сокета и отправка пакета
        if(badSocket || readySocket) return; // ошибка открытия или ожидается ответ
        Debug.Log("optionAsk "+unit+"/"+command);
		mustGet = 0;
		socketPut.openSend(); // formPut open buffer
		/// заголовок
		socketPut.saveLong(keyGame);
		socketPut.saveShort((short)8);
		socketPut.saveInt(0); // длина пакета
		socketPut.saveUInt(idClient);
		socketPut.saveShort((short)0);// checksum
		socketPut.saveByte((byte)unit); // юнит выбора
		socketPut.saveByte((byte)command); // команда выбора
		socketPut.saveByte((byte)(0)); // state storage (0-local,1-VK,2-OK,3-FB)
		socketPut.saveByte((byte)(rnd.Next(0,256))); // random
		short crcIn;
		int i,i1,i2;
		uint iu1,iu2;
		byte b1;
		Soldier s;
		switch(unit)
		{
		case 0: // version
			socketPut.saveULong(messageTime);
			break;
		case 1: // set nic name
			socketPut.saveString(nic);
			break;
		case 2: // new base
			switch(command)
			{
			case 0: // name base
				socketPut.saveString(bases[nomBase].name);
				break;
			case 1: // name tip
				socketPut.saveByte(nomBase);
				socketPut.saveByte(bases[nomBase].tip);
				socketPut.saveString(bases[nomBase].name);
				break;
			case 2: // bexec
				socketPut.saveUInt(bases[nomBase].idBase);
				socketPut.saveString(bases[nomBase].name);
				break;
			}
			break;
		case 3: // build
			socketPut.saveUInt(bases[nomBase].idBase);
			switch(command)
			{
			case 255: // building error
				break;
			case 254: // building dismantle
				socketPut.saveShort(nomDismantleObject);
				break;
			default: // building
				socketPut.saveShort((short)(buildObject.transform.position.x*100));
				socketPut.saveShort((short)(buildObject.transform.position.z*100));
				socketPut.saveByte((byte)(System.Math.Round(buildObject.transform.eulerAngles.y/5)));
				break;
			}
			break;
		case 6: // bazar
			switch(command)
			{
			case 0: // buy
				socketPut.saveUInt(bases[nomBase].idBase);
				socketPut.saveUShort(purchaseCount,12); // count
				break;
			case 1: // base -> bazar
				socketPut.saveUInt(bases[nomBase].idBase);
				for(i=0;i<5;i++)
				{
					switch(i)
					{
					case 0: // weapons+shields
					case 3: // hull
						b1 = 0;
						for(i1=0;i1<89;i1++)
						{ // подсчёт кол-ва проданного предмета
							if(sellCountSell[i1]>0)
							{ // есть продажа - надо подтвердить
								try{
								iu1 = (uint)(Int32.Parse(menuSellItems[i1].name));
								}catch(System.FormatException){iu1 = 0;}
								if((iu1>>16)==i)
								{ // нужный тип предмета
									b1++;
								}
							}
						}
						socketPut.saveByte(b1); // кол-во проданного предмета
						if(b1>0)
						{
							for(i1=0;i1<89;i1++)
							{ // подсчёт кол-ва проданного предмета
								if(sellCountSell[i1]>0)
								{ // есть продажа - надо подтвердить
									try{
									iu1 = (uint)(Int32.Parse(menuSellItems[i1].name));
									}catch(System.FormatException){iu1 = 0;}
									if((iu1>>16)==i)
									{ // нужный тип предмета
										switch(i)
										{
										case 0: // weapons+shields
											socketPut.saveUShort((ushort)iu1);
											break;
										case 3: // hull
											socketPut.saveByte((byte)iu1);
											break;
										}
									}
								}
							}
						}
						break;
					case 1: // armor
					case 2: // engines
						for(i1=0;i1<89;i1++)
						{ // подсчёт кол-ва проданного предмета
							if(sellCountSell[i1]>0)
							{ // есть продажа - надо подтвердить
								try{
								iu1 = (uint)(Int32.Parse(menuSellItems[i1].name));
								}catch(System.FormatException){iu1 = 0;}
								if((iu1>>16)==i)
								{ // нужный тип предмета
									socketPut.saveByte((byte)(sellCountSell[i1]));
									break;
								}
							}
						}
						if(i1>=89)
						{ // на продажу нет то, что надо (сеть)
							socketPut.saveByte((byte)(0));
						}
						break;
					case 4: // abilities
						b1 = 0;
						for(i1=0;i1<89;i1++)
						{ // подсчёт кол-ва проданного предмета
							if(sellCountSell[i1]>0)
							{ // есть продажа - надо подтвердить
								try{
								iu1 = (uint)(Int32.Parse(menuSellItems[i1].name));
								}catch(System.FormatException){iu1 = 0;}
								if((iu1>>16)==i)
								{ // нужный тип предмета
									b1++;
								}
							}
						}
						socketPut.saveByte(b1); // кол-во типов проданного предмета
						if(b1 > 0)
						{
							for(i1 = 88;i1 >= 0;i1--)
							{ // подсчёт кол-ва проданного предмета
								if(sellCountSell[i1]>0)
								{ // есть продажа - надо подтвердить
									try{
									iu1 = (uint)(Int32.Parse(menuSellItems[i1].name));
									}catch(System.FormatException){iu1 = 0;}
									if((iu1>>16)==i)
									{ // нужный тип предмета
										socketPut.saveByte((byte)(iu1));
										socketPut.saveUShort(sellCountSell[i1]);
									}
								}
							}
						}
						break;
					}
				}
				break;
			case 2: // base <-> staff
				socketPut.saveUInt(bases[nomBase].idBase);
				socketPut.saveUInt(bases[soldierSetArm].idBase);
				for(i=0;i<5;i++)
				{
					switch(i)
					{
					case 0: // weapons+shields
					case 3: // hull
						b1 = 0;
						for(i1=0;i1<89;i1++)
						{ // подсчёт кол-ва выбранного предмета
							if(transferCountTransfer[i1]>0)
							{ // есть передача - надо подтвердить
								try{
								iu2 = (uint)(Int32.Parse(menuTransferItems[i1].name));
								}catch(System.FormatException){iu2 = 0;}
								if((iu2>>16)==i)
								{ // нужный тип предмета
									b1++;
								}
							}
						}
						socketPut.saveByte(b1); // кол-во типов проданного предмета
						if(b1>0)
						{
							for(i1=0;i1<89;i1++)
							{ // подсчёт кол-ва выбранного предмета
								if(transferCountTransfer[i1]>0)
								{ // есть передача - надо подтвердить
									try{
									iu2 = (uint)(Int32.Parse(menuTransferItems[i1].name));
									}catch(System.FormatException){iu2 = 0;}
									if((iu2>>16)==i)
									{ // нужный тип предмета
										switch(i)
										{
										case 0: // weapons+shields
											socketPut.saveUShort((ushort)iu2);
											break;
										case 3: // hull
											socketPut.saveByte((byte)iu2);
											break;
										}
									}
								}
							}
						}
						break;
					case 1: // armor
					case 2: // engines
						for(i1=0;i1<89;i1++)
						{ // подсчёт кол-ва выбранного предмета
							if(transferCountTransfer[i1]>0)
							{ // есть передача - надо подтвердить
								try{
								iu2 = (uint)(Int32.Parse(menuTransferItems[i1].name));
								}catch(System.FormatException){iu2 = 0;}
								if((iu2>>16)==i)
								{ // нужный тип предмета
									socketPut.saveByte((byte)(transferCountTransfer[i1]));
									break;
								}
							}
						}
						if(i1>=89)
						{ // на продажу нет то, что надо (сеть)
							socketPut.saveByte((byte)(0));
						}
						break;
					case 4: // abilities
						b1 = 0;
						for(i1=0;i1<89;i1++)
						{ // подсчёт кол-ва выбранного предмета
							if(transferCountTransfer[i1]>0)
							{ // есть передача - надо подтвердить
								try{
								iu2 = (uint)(Int32.Parse(menuTransferItems[i1].name));
								}catch(System.FormatException){iu2 = 0;}
								if((iu2>>16)==i)
								{ // нужный тип предмета
									b1++;
								}
							}
						}
						socketPut.saveByte(b1); // кол-во типов проданного предмета
						if(b1 > 0)
						{
							for(i1 = 88;i1 >= 0;i1--)
							{ // подсчёт кол-ва выбранного предмета
								if(transferCountTransfer[i1]>0)
								{ // есть передача - надо подтвердить
									try{
									iu2 = (uint)(Int32.Parse(menuTransferItems[i1].name));
									}catch(System.FormatException){iu2 = 0;}
									if((iu2>>16)==i)
									{ // нужный тип предмета
										socketPut.saveByte((byte)(iu2));
										socketPut.saveUShort(transferCountTransfer[i1]);
									}
								}
							}
						}
						break;
					}
				}
				break;
			}
			break;
		case 7: // actions
			switch(command)
			{
			case 0: // equip
			case 1: // select
			case 2: // repair
			case 3: // dismantle
			case 6: // repair kit
				socketPut.saveUInt(bases[nomBase].idBase);
				socketPut.saveUShort(soldiers[nomSoldier].idSoldier);
				socketPut.saveUShort(soldierSetArm);
				break;
			case 4: // reset
				socketPut.saveUInt(bases[nomBase].idBase);
				socketPut.saveUShort(soldiers[nomSoldier].idSoldier);
				break;
			case 5: // exchange
				socketPut.saveUInt(bases[nomBase].idBase);
				socketPut.saveUShort(soldierSetArm2);
				socketPut.saveUShort(soldierSetArm);
				break;
			}
			break;
		case 8: // battle
			switch(command)
			{
			case 1: // find friend
				socketPut.saveUInt(bases[nomBase].idBase);
				break;
			case 2: // create
			case 16: // launch
				socketPut.saveByte((byte)(soldierSetArm));
				break;
			case 4: // VS NPC
				break;
			case 40: // other pair
				break;
			case 41: // other alien
				break;
			case 42: // find pair
				if(chooseSearchBase >= 0)
				{ // базы выбраны
					socketPut.saveByte((byte)(soldierSetArm));
					socketPut.saveUInt(searchBase[chooseSearchBase].id);
				}else{
					socketPut.saveUInt((uint)(0));
				}
				break;
			case 43: // find alien
				break;
			}
			break;
		case 9: // beat
			switch(stepInBattle)
			{
			default: s = soldierBattle[nomSoldier]; break;
			case 0: s = soldierAlien[nomSoldierAlien]; break;
			case 2: s = soldierNeutral[nomSoldierNeutral]; break;
			}

			switch(command)
			{
			case 0: // battle
            case 1: // battle end
				socketPut.saveUInt(s.idBase);
				socketPut.saveUShort(s.idSoldier);
				socketPut.saveShort(s.posRY);
				socketPut.saveShort((short)(Math.Round(s.GOArmX[nomArm].transform.position.x*100)));
				socketPut.saveShort((short)(Math.Round(s.GOArmX[nomArm].transform.position.y*100)));
				socketPut.saveShort((short)(Math.Round(s.GOArmX[nomArm].transform.position.z*100)));
				i2 = 0;
				for(i=0;i<kolFire;i++)
				{
					if(bullet[i].tipRicochet!=0)
					{ // есть рикошет
						socketPut.saveShort((short)(Math.Round(bullet[i].firstNapr*100))); // первоначальное направление
						if(bullet[i].tipRicochet>=1000)
						{
							socketPut.saveByte((byte)(bullet[i].ricochet)); // индекс рикошета
							if(bullet[i].tipRicochet<1050)
							{ // боевой юнит
								socketPut.saveUInt(soldierBattle[bullet[i].tipRicochet-1000].idBase);
								socketPut.saveUShort(soldierBattle[bullet[i].tipRicochet-1000].idSoldier);
							}else if(bullet[i].tipRicochet>=1100)
							{ // пришелец
								socketPut.saveUInt(soldierAlien[bullet[i].tipRicochet-1100].idBase);
								socketPut.saveUShort(soldierAlien[bullet[i].tipRicochet-1100].idSoldier);
							}else
							{ // нейтрал
								socketPut.saveUInt(soldierNeutral[bullet[i].tipRicochet-1050].idBase);
								socketPut.saveUShort(soldierNeutral[bullet[i].tipRicochet-1050].idSoldier);
							}
							i2 = bullet[i].ricochet;
						}else
						{ // нет id соклата
							socketPut.saveByte((byte)(0)); // индекс рикошета
						}
					}else
					{ // нет рикошета
						socketPut.saveShort((short)(Math.Round(bullet[i].firstNapr*100))); // первоначальное направление
						socketPut.saveByte((byte)(0)); // индекс рикошета
					}
				}
				if(nomArm == 4 && i2 > 0)
				{ // хим.снаряд
					for(i1 = 0,i=0; i < 300; i++)
					{ // подсчёт кол-ва целей хим.снаряда
						if(arrow[i].target >= 1000 && arrow[i].target != arrow[(i+299) % 300].target)
						{ // есть цель и не повтор
							i1++;
						}
					}
					socketPut.saveByte((byte)i1); // кол-во целей
					for(i=0; i < 300; i++)
					{ // перебор целей хим.снаряда
						if(arrow[i].target >= 1000 && arrow[i].target != arrow[(i+299) % 300].target)
						{ // есть цель
							socketPut.saveByte((byte)(i2)); // индекс рикошета
                            Debug.Log("bullet[i1].ricochet2 "+i2);
							if(arrow[i].target < 1050)
							{ // боевой юнит
                                Debug.Log(i+"  arrow[i1].target "+(byte)arrow[i].target+
									"  soldierBattle[arrow[i1].target-1000].idBase "+soldierBattle[arrow[i].target-1000].idBase+
									"  soldierBattle[arrow[i1].target-1000].idSoldier "+soldierBattle[arrow[i].target-1000].idSoldier);
								socketPut.saveUInt(soldierBattle[arrow[i].target-1000].idBase);
								socketPut.saveUShort(soldierBattle[arrow[i].target-1000].idSoldier);
							}else if(arrow[i].target >= 1100)
							{ // пришелец
                                Debug.Log(i+"  arrow[i1].target "+(byte)arrow[i].target+
									"  soldierAlien[arrow[i1].target-1100].idBase "+soldierAlien[arrow[i].target-1100].idBase+
									"  soldierAlien[arrow[i1].target-1100].idSoldier "+soldierAlien[arrow[i].target-1100].idSoldier);
								socketPut.saveUInt(soldierAlien[arrow[i].target-1100].idBase);
								socketPut.saveUShort(soldierAlien[arrow[i].target-1100].idSoldier);
							}else
							{ // нейтрал
								socketPut.saveUInt(soldierNeutral[arrow[i].target-1050].idBase);
								socketPut.saveUShort(soldierNeutral[arrow[i].target-1050].idSoldier);
							}
						}
					}
				}else
				{ // нет хим.снаряда или нет целей
					socketPut.saveByte((byte)(0)); // кол-во целей
				}
				break;
			case 2: // ground/flash
				socketPut.saveUInt(s.idBase);
				socketPut.saveUShort(s.idSoldier);
				if((stateMenu0&P_EXPLOSION)==0)
				{ // ground
					socketPut.saveByte((byte)(0)); // ground
					socketPut.saveShort(ground[countGround].posX);
					socketPut.saveShort(ground[countGround].posZ);
					if(groundGO[countGround].transform.eulerAngles.y<=180)
					{
						socketPut.saveShort((short)(Math.Round(groundGO[countGround].transform.eulerAngles.y*100)));
					}else
					{
						socketPut.saveShort((short)(Math.Round((groundGO[countGround].transform.eulerAngles.y-360)*100)));
					}
				}else
				{ // flash
					socketPut.saveByte((byte)(1)); // flash
					socketPut.saveShort(nomFlash); // тип вспышки
				}
				break;
			case 3: // win
				socketPut.saveUInt(s.idBase);
				socketPut.saveUShort(s.idSoldier);
				break;
			case 4: // end battle
				socketPut.saveUInt(s.idBase);
				socketPut.saveUShort(s.idSoldier);
				socketPut.saveUShort(soldierSetArm);
			break;
			case 11: // show my unit
				socketPut.saveUInt(s.idBase);
				socketPut.saveUShort(s.idSoldier);
				socketPut.saveShort(s.posX);
				socketPut.saveShort(s.posZ);
				socketPut.saveShort(s.posRY);
				socketPut.saveByte(s.time);
				socketPut.saveByte(s.energy);
				if((stateMenu0&P_EXPLOSION)==0)
				{ // ground
					socketPut.saveByte((byte)(0)); // ground
				}else
				{ // flash
					socketPut.saveByte((byte)(1)); // flash
					socketPut.saveShort(nomFlash); // тип вспышки
				}
				break;
			case 12: // dismantle
				socketPut.saveUInt(s.idBase);
				socketPut.saveUShort(s.idSoldier);
				socketPut.saveShort(nomDismantleObject);
				break;
			case 13: // fire reset ?
				socketPut.saveUInt(s.idBase);
				socketPut.saveUShort(s.idSoldier);
				socketPut.saveUShort(soldierSetArm);
				break;
			case 14: // dismantle
				socketPut.saveUInt(s.idBase);
				socketPut.saveUShort(s.idSoldier);
				socketPut.saveShort(s.posRY);
				if(nomDismantleObject >= 1000)
				{ // soldier
					if(nomDismantleObject < 1050)
					{ // red
						socketPut.saveUInt(soldierBattle[nomDismantleObject-1000].idBase);
						socketPut.saveUShort(soldierBattle[nomDismantleObject-1000].idSoldier);
						soldierBattle[nomDismantleObject-1000].timeFlash = 1f;
                        if((soldierBattle[nomDismantleObject-1000].shield&63)<BASE_ROBOT_1)
						{
						soldierBattle[nomDismantleObject-1000].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matFlash2;
						}
						else
							soldierBattle[nomDismantleObject-1000].GO.GetComponent<MeshRenderer>().material = matFlash2;
						soldierBattle[nomDismantleObject-1000].groundFlash = Instantiate(proGroundFlash, new Vector3(soldierBattle[nomDismantleObject-1000].GO.transform.position.x,0.05f,soldierBattle[nomDismantleObject-1000].GO.transform.position.z), Quaternion.identity);
						soldierBattle[nomDismantleObject-1000].groundFlash.SetActive(true);
					}else if(nomDismantleObject >= 1100)
					{ // пришелец
						socketPut.saveUInt(soldierAlien[nomDismantleObject-1100].idBase);
						socketPut.saveUShort(soldierAlien[nomDismantleObject-1100].idSoldier);
						soldierAlien[nomDismantleObject-1100].timeFlash = 1f;
	                    if((soldierAlien[nomDismantleObject-1100].shield&63)<BASE_ROBOT_1)
						{
						soldierAlien[nomDismantleObject-1100].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matFlash2;
						}
						else
							soldierAlien[nomDismantleObject-1100].GO.GetComponent<MeshRenderer>().material = matFlash2;
						soldierAlien[nomDismantleObject-1100].groundFlash = Instantiate(proGroundFlash, new Vector3(soldierAlien[nomDismantleObject-1100].GO.transform.position.x,0.05f,soldierAlien[nomDismantleObject-1100].GO.transform.position.z), Quaternion.identity);
						soldierAlien[nomDismantleObject-1100].groundFlash.SetActive(true);
					}else
					{ // нейтрал
						socketPut.saveUInt(soldierNeutral[nomDismantleObject-1050].idBase);
						socketPut.saveUShort(soldierNeutral[nomDismantleObject-1050].idSoldier);
						soldierNeutral[nomDismantleObject-1050].timeFlash = 1f;
						soldierNeutral[nomDismantleObject-1050].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matFlash2;
						soldierNeutral[nomDismantleObject-1050].groundFlash = Instantiate(proGroundFlash, new Vector3(soldierNeutral[nomDismantleObject-1050].GO.transform.position.x,0.05f,soldierNeutral[nomDismantleObject-1050].GO.transform.position.z), Quaternion.identity);
						soldierNeutral[nomDismantleObject-1050].groundFlash.SetActive(true);
					}
					stateMenu0 |= P_FLASH;
					audio1.PlayOneShot(clip[0], 3f*xVolume[0]*volume/10);
				}else
				{
					socketPut.saveUInt((uint)(0));
				}
				break;
			case 15: // medi kit
			case 16: // repair
				socketPut.saveUInt(s.idBase);
				socketPut.saveUShort(s.idSoldier);
				socketPut.saveUShort(nomMediKit);
				socketPut.saveUInt(soldierBattle[nomSoldierMedi].idBase);
				socketPut.saveUShort(soldierBattle[nomSoldierMedi].idSoldier);
				break;
			case 17: // show querulous unit
			case 18: // show shock unit
			case 19: // show stupor unit
				{
					socketPut.saveUInt(s.idBase);
					socketPut.saveUShort(s.idSoldier);
					socketPut.saveUShort(soldierSetArm);
				}
				break;
			}
			break;
		case 10: // sync
			switch(command)
			{
			case 0: // battle
				for(i1=0,i=0;i<maxSoldierBase;i++)
				{ // подсчёт боевых юнитов
					if(soldierBattle[i].idBase==0) continue; // юнита нет
					i1++; // кол-во боевых юнитов
				}
				socketPut.saveByte((byte)(i1));
				for(i=0;i<maxSoldierBase;i++)
				{
					if(soldierBattle[i].idBase==0) continue; // юнита нет
					socketPut.saveUInt(soldierBattle[i].idBase);
					socketPut.saveUShort(soldierBattle[i].idSoldier);
					socketPut.saveShort(soldierBattle[i].posX);
					socketPut.saveShort(soldierBattle[i].posZ);
					socketPut.saveShort(soldierBattle[i].posRY);
				}
				for(i1=0,i=0;i<maxSoldierBase;i++)
				{ // подсчёт пришельцев
					if(soldierAlien[i].idBase==0) continue; // юнита нет
					i1++; // кол-во
				}
				for(i=0;i<20;i++)
				{ // подсчёт юнитов первого - третьего
					if(soldierNeutral[i].idBase==0) continue; // юнита нет
					i1++; // кол-во
				}
				socketPut.saveByte((byte)(i1));
				for(i=0;i<maxSoldierBase;i++)
				{
					if(soldierAlien[i].idBase==0) continue; // юнита нет
					socketPut.saveUInt(soldierAlien[i].idBase);
					socketPut.saveUShort(soldierAlien[i].idSoldier);
					socketPut.saveShort(soldierAlien[i].posX);
					socketPut.saveShort(soldierAlien[i].posZ);
					socketPut.saveShort(soldierAlien[i].posRY);
				}
				for(i=0;i<20;i++)
				{
					if(soldierNeutral[i].idBase==0) continue; // юнита нет
					socketPut.saveUInt(soldierNeutral[i].idBase);
					socketPut.saveUShort(soldierNeutral[i].idSoldier);
					socketPut.saveShort(soldierNeutral[i].posX);
					socketPut.saveShort(soldierNeutral[i].posZ);
					socketPut.saveShort(soldierNeutral[i].posRY);
				}
				break;
			case 1: // battle end
				break;
			case 2: // searsh spot battle
				switch(state)
				{
				case 1: // battle
				case 2: // store
				case 4: // build
				case 16: // DarkLight
					if(bases[nomBase].tip!=4)
					{
						for(i1=0,i=0;i<maxSoldierBase;i++)
						{ // подсчёт боевых юнитов
							if(soldierBattle[i].idBase==0) continue; // юнита нет
							if(Math.Abs(soldierBattle[i].posX-bases[nomBase].buildings2[0].posX)>1500 ||
								Math.Abs(soldierBattle[i].posZ-bases[nomBase].buildings2[0].posZ)>1500)
							{ // юнит вышел из Spot
								i1++;
							}
						}
						socketPut.saveByte((byte)(i1));
						if(i1 > 0)
						{
							for(i=0;i<maxSoldierBase;i++)
							{ // подсчёт боевых юнитов
								if(soldierBattle[i].idBase==0) continue; // юнита нет
								if(Math.Abs(soldierBattle[i].posX-bases[nomBase].buildings2[0].posX)>1500 ||
									Math.Abs(soldierBattle[i].posZ-bases[nomBase].buildings2[0].posZ)>1500)
								{ // юнит вышел из Spot
									socketPut.saveUShort(soldierBattle[i].idSoldier);
								}
							}
						}
					}else
					{ // бой под зелёной базой
						i1 = 0; // без проверки инв
					}
					break;
				case 64: // battle alien
					for(i1=0,i=0;i<maxSoldierBase;i++)
					{ // подсчёт пришельцев
						if(soldierAlien[i].idBase==0) continue; // юнита нет
						if(Math.Abs(soldierAlien[i].posX-bases[nomBase].buildings2[0].posX)>1500 ||
							Math.Abs(soldierAlien[i].posZ-bases[nomBase].buildings2[0].posZ)>1500)
						{ // юнит вышел из Spot
							i1++;
						}
					}
					socketPut.saveByte((byte)(i1));
					if(i1 > 0)
					{
						for(i=0;i<maxSoldierBase;i++)
						{ // подсчёт пришельцев
							if(soldierAlien[i].idBase==0) continue; // юнита нет
							if(Math.Abs(soldierAlien[i].posX-bases[nomBase].buildings2[0].posX)>1500 ||
								Math.Abs(soldierAlien[i].posZ-bases[nomBase].buildings2[0].posZ)>1500)
							{ // юнит вышел из Spot
								socketPut.saveUShort(soldierAlien[i].idSoldier);
							}
						}
					}
					break;
				}
				break;
			}
			break;
		case 11: // timer in base
			switch(command)
			{
			case 0: // upgrade storage+build
			case 2: // building site
			case 3: // production
				socketPut.saveUInt(buildReadyBase);
				break;
			}
			break;
		case 12: // research
			switch(command)
			{
			case 0: // new
				socketPut.saveUInt(bases[nomBase].idBase);
				socketPut.saveUShort(soldierSetArm);
				Debug.Log("new research "+soldierSetArm);
				break;
			case 1: // upgrade
				socketPut.saveUInt(bases[nomBase].idBase);
				for(i=0;i<bases[nomBase].countResearch;i++)
				{
					socketPut.saveByte(bases[nomBase].research[i].count);
				}
				break;
			}
			break;
		case 13: // set live
			socketPut.saveUShort((ushort)(0));
			break;
		case 14: // product
			switch(command)
			{
			case 0: // 
				socketPut.saveUInt(bases[nomBase].idBase);
				socketPut.saveUShort(soldierSetArm);
				break;
			case 1: // upgrade
				socketPut.saveUInt(bases[nomBase].idBase);
				for(i=0;i<bases[nomBase].countProduct;i++)
				{
					socketPut.saveByte(bases[nomBase].product[i].count);
				}
				break;
			}
			break;
		case 15: // time
            timeGame = newTime;
			socketPut.saveUInt(timeGame);
			break;
		case 16: // battle Alien
			if(command < 2 )
			{ // завершить производство
				socketPut.saveUInt(bases[nomBase].idBase);
			}else
			{ // ускорить завершение производства
				socketPut.saveUInt(buildReadyBase);
			}
			break;
		}
		crcIn = socketPut.countCRC(20,socketPut.nomIn-20);
		socketPut.updateShort(crcIn,18);
		if(idClient != 0)
		{ // есть ID клиента
            if (unit != 5)
            {
                socketPut.setPass(passClient, 18, socketPut.nomIn - 18); // кодирование ключом клиента
            }else
            {
			    socketPut.setPass(keyGame2, 18, socketPut.nomIn - 18); // кодирование ключом в формате long
            }
        }
		socketPut.updateInt(socketPut.nomIn,10);
		repeatSocket = 0;
		openSocket();
	}
	void openSocket()
	{
		try
		{
			timeWaitConnect = 0f;
			timeConnect = 0f;
			readySocket = true;
			sockState = 0;
			sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			sock.Blocking = false;
			sock.NoDelay = true;
			sock.ReceiveBufferSize = 32768;
			sock.Connect(ip, port);
			sock.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.KeepAlive, true);
		}catch(SocketException ex)
		{
			if(ex.SocketErrorCode!=SocketError.WouldBlock)
			{
				badSocket = true;
				readySocket = false;
				UnityEngine.Debug.Log("openSocket SocketException " + ex);
			}
		}catch(Exception ex3)
		{
			badSocket = true;
			readySocket = false;
			UnityEngine.Debug.Log("openSocket Exception " + ex3);
		}
	}
	IEnumerator LoadTexture(string url) {
		WWW www = new WWW(url);
		yield return www;
	}
	GameObject createGameObject2D(string name, Vector3[] vert3, int xyz, Vector2[] uv, Material mat)
	{
		int i;
				
		Vector2[] newVertices2D = new Vector2[vert3.Length];
		switch(xyz)
		{
		case 0:
		default:
			for(i=0;i<vert3.Length;i++)
			{
				newVertices2D[i] = new Vector2(vert3[i].x, vert3[i].z);
			}
			break;
		case 1:
			for(i=0;i<vert3.Length;i++)
			{
				newVertices2D[i] = new Vector2(vert3[i].x, vert3[i].y);
			}
			break;
		case 2:
			for(i=0;i<vert3.Length;i++)
			{
				newVertices2D[i] = new Vector2(vert3[i].y, vert3[i].z);
			}
			break;
		}

		//Use the triangulator to get indices for creating triangles
		Triangulator tr = new Triangulator(newVertices2D);
		int[] indices = tr.Triangulate();

		//Create the mesh
		Mesh msh = new Mesh();
		msh.vertices = vert3;
		msh.triangles = indices;
		msh.RecalculateNormals();
		msh.RecalculateBounds();
		msh.uv = uv;

		//Set up game object with mesh;
		GameObject go = new GameObject(name);
		go.AddComponent(typeof(MeshRenderer));
		go.GetComponent<MeshRenderer>().material = mat;
		MeshFilter filter = go.AddComponent(typeof(MeshFilter)) as MeshFilter;
		filter.mesh = msh;
		return go;
	}
	public IEnumerator ShareScreenshot() {
		string shareText = constString[154]+constString[152]+"\n";
		string gameLink = constString[155]+"\nhttps://play.google.com/store/apps/details?id="+Application.identifier;
		string subject = constString[154]+constString[152]+"\n";
		yield return new WaitForEndOfFrame();
		if (!Application.isEditor) {
			//Create Activity
			var intentClass = new AndroidJavaClass ("android.content.Intent");
			var intentObject = new AndroidJavaObject ("android.content.Intent");
			intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
			intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
			intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), shareText+gameLink);
			intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"), subject);
			
			//Call player
			var unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			var currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
			currentActivity.Call ("startActivity", intentObject);
		}
	}
	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			endAds(true);
			break;
		case ShowResult.Skipped:
			endAds(false);
			break;
		case ShowResult.Failed:
			endAds(false);
			break;
		}
	}
	private void InitInterstitial()
	{
		string adUnitId = "YOUR_AD_UNIT_ID"; 
		interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitId);
		interstitial.OnAdLoaded += HandleOnAdLoaded;
		interstitial.OnAdFailedToLoad += InterstitialAdFailedToLoad;
		interstitial.OnAdClosed += InterstitialAdClosed;

		RequestInterstitial();
	}
}
