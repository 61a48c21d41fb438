using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public partial class TalbeVan : MonoBehaviour
{
	/// <summary>
	/// Clears and nulls all 256 slots so showMenuChoose can refill from index 0. A list needing
	/// more than 256 buttons has no slot.
	/// </summary>
	private void hiddenMenuChoose()
	{
		for(int i = 0; i < 256; i++)
		{
			if(menuChooseButtons[i] != null)
			{
				Destroy(menuChooseButtons[i]);
				menuChooseButtons[i] = null;
			}
		}
		
		menuChooseButtonBack1.SetActive(false);
		menuChooseButtonBack2.SetActive(false);
		menuChoose.SetActive(false);
	}
	
	/// <summary>
	/// Builds a flat strip along from-to, offset sideways in the XZ plane by width on each side.
	/// Each end keeps its own y.
	/// </summary>
	private GameObject showRay(Vector3 from, Vector3 to, float width, Material m1)
	{
		//Create Line 
		Vector3 vec3 = new Vector3(to.x - from.x, to.y - from.y, to.z - from.z);
		var vertices = new Vector3[4];
		// Normalizing includes y, so a sloped ray gets a narrower strip. When from equals to, the
		// vector normalizes to zero and all four corners collapse onto the ends.
		vec3.Normalize();
		// Negating x turns the (z, x) offset below into (-dir.z, dir.x), which is perpendicular in
		// XZ. From (0,0,0) to (0,0,5) with width 0.1, the corners sit at x ±0.1 on z 0 and z 5.
		vec3.x = -vec3.x;
		vertices[0] = new Vector3(from.x - width * vec3.z, from.y, from.z - width * vec3.x);
		vertices[1] = new Vector3(from.x + width * vec3.z, from.y, from.z + width * vec3.x);
		vertices[2] = new Vector3(to.x + width * vec3.z, to.y, to.z + width * vec3.x);
		vertices[3] = new Vector3(to.x - width * vec3.z, to.y, to.z - width * vec3.x);
		
		return createGameObject2D("Ray", vertices, 0, uvRay, m1);
	}
	
	private void createMenuResult()
	{
		// GameObject.Find only returns active objects, so these must be active when this runs.
		// They are hidden at the end.
		menuResult = GameObject.Find("MenuResult");
		menuResultBack = GameObject.Find("MenuResultBack");
		
		resultHeader = GameObject.Find("ResultHeader").GetComponent<Text>();
		
		int i;
		
		for(i = 0; i < 11; i++)
		{
			resultItem[i] = GameObject.Find("Result" + i + "Text");
			resultCount[i] = GameObject.Find("Result" + i + "Count").GetComponent<Text>();
			resultRating[i] = GameObject.Find("Result" + i + "Rating").GetComponent<Text>();
		}
		// After the loop i is 11, so this fetches a twelfth text row that has no count or rating.
		// resultItem needs at least 12 slots.
		resultItem[i] = GameObject.Find("Result" + i + "Text");
		
		hiddenMenuResult();
	}
	
	private void showMenuResult()
	{
		menuResult.SetActive(true);
		menuResultBack.SetActive(true);
		
		stateMenu = 18;
	}
	
	private void hiddenMenuResult()
	{
		menuResult.SetActive(false);
		menuResultBack.SetActive(false);
	}
	
	private void createTopPage()
	{
		// The menu is activated only so GameObject.Find can reach its children, and it is
		// deactivated again below.
		menu.SetActive(true);
		
		for(int i = 0; i < 20; i++)
		{
			topN[i] = GameObject.Find("TextTopN" + i);
			topNic[i] = GameObject.Find("TextTop" + i).GetComponent<Text>();
		}
		topPage = GameObject.Find("MenuTop");
		
		menu.SetActive(false);
		
		hiddenTopPage();
	}
	
	private void showTopPage()
	{
		menu.SetActive(true);
		
		topPage.SetActive(true);
	}
	
	private void hiddenTopPage()
	{
		menu.SetActive(false);
		
		topPage.SetActive(false);
	}
	
	private void createMenuOptions()
	{
		// Activated only for the GameObject.Find calls below.
		menu.SetActive(true);
		
		menuOptions = GameObject.Find("MenuOptions");
		fpsDropdown = GameObject.Find("FPS").GetComponent<Dropdown>();
		speedTraceDropdown = GameObject.Find("SpeedTrace").GetComponent<Dropdown>();
		volumeDropdown = GameObject.Find("Volume").GetComponent<Dropdown>();
		
		menu.SetActive(false);
		
		hiddenMenuOptions();
	}
	
	private void showMenuOptions()
	{
		menu.SetActive(true);
		
		menuOptions.SetActive(true);
		
		fpsDropdown.value     = fps;
		speedTraceDropdown.value = speedTrace;
		// The dropdown index is half the stored volume with integer division, so volume 7 shows
		// index 3.
		volumeDropdown.value  = volume / 2;
		// The toggle shows the inverse of flagSpec.
		GameObject.Find("FlagSpec").GetComponent<Toggle>().isOn = !flagSpec;
	}
	
	private void hiddenMenuOptions()
	{
		menu.SetActive(false);
		
		menuOptions.SetActive(false);
	}
	
	private void createNicForm()
	{
		nicText  = GameObject.Find("NicText").GetComponent<Text>();
		nicForm = GameObject.Find("NicForm");
		
		hiddenNicForm();
	}
	
	private void showNicForm()
	{
		nicForm.SetActive(true);
	}
	
	private void hiddenNicForm()
	{
		nicForm.SetActive(false);
	}
	
	private void createBaseNameForm()
	{
		baseNameInputField = GameObject.Find("BaseNameInputField").GetComponent<InputField>();
		baseNameText       = GameObject.Find("BaseNameText").GetComponent<Text>();
		baseNameForm       = GameObject.Find("BaseNameForm");
		baseNameSize       = GameObject.Find("BaseNameSize").GetComponent<Dropdown>();
		
		hiddenBaseNameForm();
	}
	
	private void showBaseNameForm(bool size)
	{
		fonMenu.SetActive(true);
		menu.SetActive(true);
		baseNameForm.SetActive(true);
		baseNameSize.gameObject.SetActive(size);
	}
	
	private void showBaseRenameForm()
	{
		fonMenu.SetActive(true);
		menu.SetActive(true);
		baseNameForm.SetActive(true);
		// Unlike showBaseNameForm, this prefills the field with the current base name.
		baseNameInputField.text = bases[nomBase].name;
		baseNameSize.gameObject.SetActive(false);
	}
	
	private void hiddenBaseNameForm()
	{
		baseNameForm.SetActive(false);
	}
	
	private void createWaitAdsPage()
	{
		waitAdsPage = GameObject.Find("WaitAdsPage");
		
		hiddenWaitAdsPage();
	}
	
	private void showWaitAdsPage()
	{
		waitAdsPage.SetActive(true);
	}
	
	private static void hiddenWaitAdsPage()
	{
		waitAdsPage.SetActive(false);
	}
	
	private void createWaitConnect()
	{
		waitConnect = GameObject.Find ("WaitConnect");
		
		hiddenWaitConnect();
	}
	
	private void showWaitConnect()
	{
		waitConnect.SetActive(true);
	}
	
	private void hiddenWaitConnect()
	{
		waitConnect.SetActive(false);
	}
	
	private void createLoading()
	{
		loading = GameObject.Find("Loading");
	}
	
	private void showLoading(string str)
	{
		loading.SetActive(true);
	}
	
	private void hiddenLoading()
	{
		loading.SetActive(false);
	}
	
	//SendSocket
	private void sendAskMessage()
	{
		// Every request sets tipConnect, port and flagWaitConnect, then calls sendSocket with a
		// command and a sub-code. Requests on port 8301 set flagWaitConnect true, and the banner
		// requests on 8202 set it false.
		tipConnect = 3;
		port = 8301;
		flagWaitConnect = true;
		sendSocket(0, 0);
	}
	
	private void sendNic()
	{
		tipConnect = 3;
		port = 8301;
		flagWaitConnect = true;
		sendSocket(1, 0);
	}
	
	private void sendNewGame()
	{
		tipConnect = 3;
		port = 8301;
		flagWaitConnect = true;
		sendSocket(2, 0);
	}
	
	private void sendNewBase()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		sendSocket(2, 1);
	}
	
	private void sendRenameBase()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		sendSocket(2, 2);
	}
	
	private void sendNewObject()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(3, tipBuildObject);
	}
	
	private void sendDismantle()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		if(nomDismantleObject != 0)
		{
			// Sends 0xfe when nomDismantleObject is nonzero and 0xff when it is zero.
			sendSocket(3, 0xfe);
		}
		else
		{
			sendSocket(3, 0xff);
		}
	}
	
	private void sendGetAll()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		if( state == PREPARE_DEPLOYMENT)
		{
			sendSocket(4, 0);
		}
		else
		{
			sendSocket(4, 1);
		}
	}
	
	private void sendPurchase()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(6, 0);
	}
	
	private void sendSell()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(6, 1);
	}
	
	private void sendTransfer()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(6, 2);
	}
	
	private void sendSoldierFromStore()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(7, 0);
	}
	
	private void sendSoldierToStore()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(7, 1);
	}
	
	private void sendSetShield()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(7, 2);
	}
	
	private void sendSetHelicopter()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(7, 3);
	}
	
	private void sendSetHelicopter2()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(7, 5);
	}
	
	private void sendSoldierToHospital()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(7, 4);
	}
	
	private void sendSoldierToHand()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(7, 6);
	}
	
	private void sendNewBattle()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(8, newBattle);
	}
	
	/// <summary>
	/// Does two jobs. On the human turn with stepInBattle 0 it consumes the server's fire result
	/// from socketGet; otherwise it sends request 9 with tipFire.
	/// </summary>
	private void sendBattleFire()
	{
		if( (state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) != 0 && stepInBattle == 0)
		{
			int i, j;
			
			// Reply layout read here: a count byte, then per entry a uint base id, a ushort
			// soldier id and, only when a local soldier matches, a health byte; then a second
			// count byte of ground items. An id that matches no local soldier leaves its health
			// byte unread, so every later read is shifted.
			int count = socketGet.getByte();
			if(count > 0)
			{
				for(i = 0; i < count; i++)
				{
					int nom;
					uint idBase = socketGet.getUInt();
					uint idSoldier = socketGet.getUShort();
					for(nom = 0; nom < maxSoldierBase; nom++)
					{
						if(idBase == soldierBattle[nom].idBase && idSoldier == soldierBattle[nom].idSoldier)
						{
							soldierBattle[nom].health = socketGet.getByte();
							// Reaching healthMax marks the soldier as down: all 12 arm slots are
							// cleared, the collider is removed and animation 2 plays.
							if(soldierBattle[nom].health >= soldierBattle[nom].healthMax)
							{
								for(j = 0; j < 12; j++)
								{
									soldierBattle[nom].arm[j] = 0;
								}
								Destroy(soldierBattle[nom].GO.GetComponent<CapsuleCollider>());
								
						        setArm(soldierBattle[nom]);
								
								setAnim(soldierBattle[nom], 2);
								
								stateMenu0 |= 1024;
								
								// Volume scales linearly: volume 10 plays at xVolume[6], and
								// volume 5 plays at half of it.
								audio1.PlayOneShot(clip[6], xVolume[6] * volume / 10.0f);
								
								// An enabled NavMeshObstacle makes NavMesh agents route around the
								// fallen body.
								soldierBattle[nom].nMObstacle.enabled = true;
								
								// A downed soldier cannot stay selected, so the selection and its
								// rings are dropped.
								if(nom == nomSoldier)
								{
									nomSoldier = -1;
									rings.SetActive(false);
								}
							}
							break;
						}
					}
					// The alien list is searched only when no human soldier matched and the loop
					// ran to the end.
					if(nom >= maxSoldierBase)
					{
						for(nom = 0; nom < maxSoldierBase; nom++)
						{
							if(idBase == soldierAlien[nom].idBase && idSoldier == soldierAlien[nom].idSoldier)
							{
								soldierAlien[nom].health = socketGet.getByte();
								if(soldierAlien[nom].health >= soldierAlien[nom].healthMax)
								{
									for(j = 0; j < 12; j++)
									{
										soldierAlien[nom].arm[j] = 0;
									}
									Destroy(soldierAlien[nom].GO.GetComponent<CapsuleCollider>());
									
						        	setArm(soldierAlien[nom]);
									
									setAnim(soldierAlien[nom], 2);
									
									stateMenu0 |= 1024;
									
									audio1.PlayOneShot(clip[6], xVolume[6] * volume / 10.0f);
									
									soldierAlien[nom].time = 0;
									
									soldierAlien[nom].nMObstacle.enabled = true;
								}
								break;
							}
						}
					}
				}
				
				count = socketGet.getByte();
				for(i = 0; i < count; i++)
				{
					// New items go at countGround, countGround + 1 and so on before countGround is
					// raised, so addGround sees indices past the current end.
					addGround(countGround + i, true);
				}
				
				countGround += (ushort)count;
			}
			// 0xffcc clears bits 0x01, 0x02, 0x10 and 0x20 and any bit above 0xFFFF. The 1024 bit
			// set above survives.
			stateMenu0 &= 0xffcc;
		}
		else
		{
			tipConnect = 0;
			port = 8301;
			flagWaitConnect = true;
			
			sendSocket(9, tipFire);
		}
	}
	
	private void sendBattleThrow()
	{
		if((state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) != 0 && stepInBattle == 0)
		{
			if(kolFire == 0)
			{
				ground[countGround].posX = socketGet.getShort();
				ground[countGround].posZ = socketGet.getShort();
				// ry is stored but not applied to the transform here.
				ground[countGround].ry   = socketGet.getShort();
				
				Vector3 pos = groundGO[countGround].transform.position;
				// posX and posZ arrive in hundredths, so posX 250 is x 2.5. The root moves by the
				// gap between that point and its "Center" child, which puts Center on it. With
				// Center at 2.0 and the root at 1.8, the root goes to 2.3.
				pos.x += ground[countGround].posX / 100.0f - groundGO[countGround].transform.Find("Center").gameObject.transform.position.x;
				pos.z += ground[countGround].posZ / 100.0f - groundGO[countGround].transform.Find("Center").gameObject.transform.position.z;
				groundGO[countGround].transform.position = pos;
			}
			else if((stateMenu0 & P_EXPLOSION) == 0)
			{
				// Destroy runs before the decrement, so it removes the topmost ground object.
				Destroy(groundGO[countGround]);
				countGround--;
				
				nomFlash = socketGet.getShort();
				
				bases[nomBase].buildings2[nomFlash].tip = AIRPLANE_MOBILE_2;
				bases[nomBase].buildings2[nomFlash].GO.GetComponent<NavMeshObstacle>().enabled = false;
				bases[nomBase].buildings2[nomFlash].GO.GetComponent<CapsuleCollider>().enabled = false;
			}
			stateMenu0 &= 0xffcc;
		}
		else
		{
			tipConnect = 0;
			port = 8301;
			flagWaitConnect = true;
			
			sendSocket(9, 2);
		}
	}
	
	private void sendBattleRecharge()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(9, 3);
	}
	
	private void sendBattleChange()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(9, 4);
	}
	
	private void sendBattleMove()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(9, 11);
	}
	
	private void sendBattleHack()
	{
		if((state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) != 0 && stepInBattle == 0)
		{
			// Signed target index. A negative value means no object, 0 to 99 indexes buildings,
			// and 100 and above indexes buildings2 offset by 100.
			nomDismantleObject = socketGet.getShort();
			if(nomDismantleObject >= 0)
			{
				if(nomDismantleObject < 100)
				{
					Destroy(bases[nomBase].buildings[nomDismantleObject].doorL);
					Destroy(bases[nomBase].buildings[nomDismantleObject].doorR);
					
					bases[nomBase].buildings[nomDismantleObject].tip |= 0x80;
				}
				else
				{
					// Object names hold the buildings2 index plus 100, as set below. Int16.Parse
					// throws if dismantleObject's name is not a number.
					if(nomDismantleObject == Int16.Parse(dismantleObject.name))
					{
						Destroy(dismantleObject);
					}
					
					nomDismantleObject -= 100;
					
					// tip + 4 must stay inside the second dimension of proBuild.
					bases[nomBase].buildings2[nomDismantleObject].tip += 4;
					
					GameObject pro = Instantiate(proBuild[0, bases[nomBase].buildings2[nomDismantleObject].tip], Vector3.zero, Quaternion.identity);
					pro.name = "" + (nomDismantleObject + 100);
					pro.transform.SetParent(pole.transform, false);
					pro.transform.position = new Vector3(bases[nomBase].buildings2[nomDismantleObject].posX / 100.0f, 0, bases[nomBase].buildings2[nomDismantleObject].posZ / 100.0f);
				}
			}
			stateMenu0 &= 0xffcc;
		}
		else
		{
			tipConnect = 0;
			port = 8301;
			flagWaitConnect = true;
			
			sendSocket(9, 12);
		}
	}
	
	private void sendBattleTake()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(9, 13);
	}
	
	private void sendBattleShocker()
	{
		if((state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) != 0 && stepInBattle == 0)
		{
			int i, j;
			
			// Target code: 1000 to 1049 is soldierBattle[n - 1000], 1050 to 1099 is
			// soldierNeutral[n - 1050], and 1100 and above is soldierAlien[n - 1100], so 1103
			// selects soldierAlien[3]. Below 1000 nothing flashes.
			if(nomDismantleObject >= 1000)
			{
				if(nomDismantleObject < 1050)
				{
					soldierBattle[nomDismantleObject - 1000].timeFlash = 1.0f;
					// Shield types below BASE_ROBOT_1 carry a SkinnedMeshRenderer on a "Body"
					// child. Others take the material on the root MeshRenderer.
					if((soldierBattle[nomDismantleObject - 1000].shield & 63) < BASE_ROBOT_1)
					{
						soldierBattle[nomDismantleObject - 1000].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matFlash2;
					}
					else
					{
						soldierBattle[nomDismantleObject - 1000].GO.GetComponent<MeshRenderer>().material = matFlash2;
					}
					soldierBattle[nomDismantleObject - 1000].groundFlash = Instantiate(proGroundFlash, new Vector3(soldierBattle[nomDismantleObject - 1000].GO.transform.position.x, 0.05f, soldierBattle[nomDismantleObject - 1000].GO.transform.position.z), Quaternion.identity);
					soldierBattle[nomDismantleObject - 1000].groundFlash.SetActive(true);
				}
				else if(nomDismantleObject >= 1100)
				{
					soldierAlien[nomDismantleObject - 1100].timeFlash = 1.0f;
					if((soldierAlien[nomDismantleObject - 1100].shield & 63) < BASE_ROBOT_1)
					{
						soldierAlien[nomDismantleObject - 1100].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matFlash2;
					}
					else
					{
						soldierAlien[nomDismantleObject - 1100].GO.GetComponent<MeshRenderer>().material = matFlash2;
					}
					soldierAlien[nomDismantleObject - 1100].groundFlash = Instantiate(proGroundFlash, new Vector3(soldierAlien[nomDismantleObject - 1100].GO.transform.position.x, 0.05f, soldierAlien[nomDismantleObject - 1100].GO.transform.position.z), Quaternion.identity);
					soldierAlien[nomDismantleObject - 1100].groundFlash.SetActive(true);
				}
				else
				{
					soldierNeutral[nomDismantleObject - 1050].timeFlash = 1.0f;
					soldierNeutral[nomDismantleObject - 1050].GO.transform.Find("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = matFlash2;
					soldierNeutral[nomDismantleObject - 1050].groundFlash = Instantiate(proGroundFlash, new Vector3(soldierNeutral[nomDismantleObject - 1050].GO.transform.position.x, 0.05f, soldierNeutral[nomDismantleObject - 1050].GO.transform.position.z), Quaternion.identity);
					soldierNeutral[nomDismantleObject - 1050].groundFlash.SetActive(true);
				}
				stateMenu0 |= P_FLASH;
				// Plays at three times the usual volume scale.
				audio1.PlayOneShot(clip[0], 3.0f * xVolume[0] * volume / 10.0f);
			}
			
			// Same reply layout and downed handling as in sendBattleFire.
			int count = socketGet.getByte();
			if(count > 0)
			{
				for(i = 0; i < count; i++)
				{
					int nom;
					uint idBase = socketGet.getUInt();
					uint idSoldier = socketGet.getUShort();
					for(nom = 0; nom < maxSoldierBase; nom++)
					{
						if(idBase == soldierBattle[nom].idBase && idSoldier == soldierBattle[nom].idSoldier)
						{
							soldierBattle[nom].health = socketGet.getByte();
							if(soldierBattle[nom].health >= soldierBattle[nom].healthMax)
							{
								for(j = 0; j < 12; j++)
								{
									soldierBattle[nom].arm[j] = 0;
								}
								Destroy(soldierBattle[nom].GO.GetComponent<CapsuleCollider>());
								
						        setArm(soldierBattle[nom]);
								
								setAnim(soldierBattle[nom], 2);
								
								stateMenu0 |= 1024;
								
								soldierBattle[nom].nMObstacle.enabled = true;
								
								if(nom == nomSoldier)
								{
									nomSoldier = -1;
									rings.SetActive(false);
								}
							}
							break;
						}
					}
					if(nom >= maxSoldierBase)
					{
						for(nom = 0; nom < maxSoldierBase; nom++)
						{
							if(idBase == soldierAlien[nom].idBase && idSoldier == soldierAlien[nom].idSoldier)
							{
								soldierAlien[nom].health = socketGet.getByte();
								if(soldierAlien[nom].health >= soldierAlien[nom].healthMax)
								{
									for(j = 0; j < 12; j++)
									{
										soldierAlien[nom].arm[j] = 0;
									}
									Destroy(soldierAlien[nom].GO.GetComponent<CapsuleCollider>());
									
						        	setArm(soldierAlien[nom]);
									
									setAnim(soldierAlien[nom], 2);
									
									stateMenu0 |= 1024;
									
									audio1.PlayOneShot(clip[6], xVolume[6] * volume / 10.0f);
									
									soldierAlien[nom].time = 0;
									
									soldierAlien[nom].nMObstacle.enabled = true;
								}
								break;
							}
						}
					}
				}
				
				count = socketGet.getByte();
				for(i = 0; i < count; i++)
				{
					addGround(countGround + i, true);
				}
				
				countGround += (ushort)count;
			}
			stateMenu0 &= 0xffcc;
		}
		else
		{
			tipConnect = 0;
			port = 8301;
			flagWaitConnect = true;
			
			sendSocket(9, 14);
		}
	}
	
	private void sendBattleMediKit()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		// Sub-codes 17 to 19 follow, so only actMediKit 0 or 1 gives a code distinct from the
		// smoke and stim requests.
		sendSocket(9, 15 + actMediKit);
	}
	
	private void sendBattleSmoke()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(9, 17);
	}
	
	private void sendBattleStim1()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(9, 18);
	}
	
	private void sendBattleStim2()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(9, 19);
	}
	
	private void sendBattleInit()
	{
		tipConnect = 3;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(10, 0);
	}
	
	private void sendBattleStep()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(10, 1);
	}
	
	private void sendBattleBreak()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(10, 2);
	}
	
	private void sendBuildReady()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(11, 0);
	}
	
	private void sendSoldierReady()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(11, 1);
	}
	
	private void sendResearchReady()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(11, 2);
	}
	
	private void sendProductReady()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(11, 3);
	}
	
	private void sendNewResearch()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(12, 0);
	}
	
	private void sendSetResearch()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(12, 1);
	}
	
	private void sendSponsors()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(13, 0);
	}
	
	private void sendNewProduct()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(14, 0);
	}
	
	private void sendSetProduct()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(14, 1);
	}
	
	private void sendSkipTime()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(15, 0);
	}
	
	private void sendHiddenBase()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		// Sends sub-code 0 when the base is hidden and 1 when it is not.
		if(bases[nomBase].fHidden != 0)
		{
			sendSocket(16, 0);
		}
		else
		{
			sendSocket(16, 1);
		}
	}
	
	private void sendHiddenReady()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(16, 2);
	}
	
	private void sendTop()
	{
		tipConnect = 0;
		port = 8301;
		flagWaitConnect = true;
		
		sendSocket(25, 0);
	}
	
	private void sendAskBanner()
	{
		tipConnect = 0;
		port = 8202;
		flagWaitConnect = false;
		
		sendSocket(5, 0);
	}
	
	private void sendGetBanner()
	{
		tipConnect = 2;
		port = 8202;
		flagWaitConnect = false;
		// Append opens at the end of any existing file, so Position is the number of bytes already
		// saved. The stream stays open in fs after this method returns.
		fs = System.IO.File.Open(dir + "/banner.jpg", System.IO.FileMode.Append, System.IO.FileAccess.Write);
		wasGet = (int)fs.Position;
		blockWrite = 0;
		// Sub-code 1 goes out only with an empty file and repeatSocket 0; any saved bytes or a
		// repeat select sub-code 2.
		if(wasGet == 0 && repeatSocket == 0)
		{
			sendSocket(5, 1);
		}
		else
		{
			sendSocket(5, 2);
		}
	}
}
