/*
 * Turns raw one- and two-finger screen input into battle and building actions. touchDown records
 * where and when a touch began and which object was under it, touchDragged pans the camera or
 * turns the selected soldier while aiming, and touchUp acts only when the release lands on the
 * same object as the press. touchDown2 and touchDragged2 handle two-finger panning and zooming.
 * All of them raycast through getSelected or directly, and they share the fields ray and hit: each
 * cast overwrites them, and the next lines read whichever cast ran last.
 */
using UnityEngine;

public partial class TalbeVan: MonoBehaviour
  {
    /// <summary>
    /// Unity calls this when the application quits; it releases the interstitial object.
    /// </summary>
    void OnApplicationQuit()
       {
        interstitial.Destroy();
       }
    
    void touchDown(float screenX,float screenY)
       {
        if(showAds) return;
        if(blockTouch) return;
        
        // A second press counts as a double touch only if it comes within 0.25 seconds of the
        // previous one and moves no more than 10 pixels on either axis from it.
        if(Time.time-timeTouch<0.25f)
           {
            doubleTouch=true;
            if(System.Math.Abs(lastScreenX-screenX)>10 || System.Math.Abs(lastScreenY-screenY)>10) doubleTouch=false;
           }
        else
           {
            doubleTouch=false;
           }
        timeTouch=Time.time;
        
        // Clearing notTouch lets the touchUp and touchDragged calls that follow handle this
        // gesture; touchUp and touchBreak set it again.
        notTouch=false;
       
        // A mask of -1 casts against every layer, so soldiers are found first; the code uses IDs
        // 1000 to 1049 as soldiers.
        short touchSelected1=getSelected(screenX,screenY,-1);
        switch(stateMenu)
              {
               case 0:if(touchSelected1>=1000 && touchSelected1<1050)
                         {
                          touchSelected=touchSelected1;
                          // The second cast, limited to layer mask 256, keeps the soldier ID but
                          // refreshes hit, so lastRayPos below stores the point on that layer
                          // rather than the point on the soldier.
                          touchSelected1=getSelected(screenX,screenY,256);
                         }
                      else
                         {
                          touchSelected1=getSelected(screenX,screenY,256);
                          touchSelected=touchSelected1;
                         }
                      break;
               // In state 8 the ID from the all-layers cast is kept, while hit is taken from the
               // layer 256 cast.
               case 8:touchSelected=touchSelected1;
                      touchSelected1=getSelected(screenX,screenY,256);
                      break;
              }
        
        
        
        // The positions are stored twice. The lastScreen pair stays fixed as the press point,
        // while the lastScreen2 pair is advanced by every drag step.
        lastRayPos=hit.point;
        lastScreenX=screenX;
        lastScreenY=screenY;
        lastScreenX2=screenX;
        lastScreenY2=screenY;
       }

    void touchUp(float screenX,float screenY)
       {
        // Returns when the touch was already ended or broken by touchBreak, so a release acts at
        // most once per press.
        if(notTouch) return;
        notTouch=true;
        
        short touchSelected1=getSelected(screenX,screenY,-1);
        switch(stateMenu)
              {
               // A battle tap is handled only during a battle step, with both battle menus hidden
               // and no action flags set in stateMenu0.
               case 0: if(stepInBattle>0 && !menuChoose.activeSelf && !menuInBattleFire.activeSelf && stateMenu0==0)
                          {
                           if(touchSelected1>=1000 && touchSelected1<1050)
                              {
                               // touchSelected is compared with the ID found now, so a press that
                               // was dragged (touchSelected set to -3) or released on another
                               // object does nothing.
                               if(touchSelected1==touchSelected)
                                  {
                                   if(helpI==0 || helpI==15)
                                     {
                                      // The previously selected soldier gets its NavMeshObstacle
                                      // back before the new one loses its own. Only the selected
                                      // soldier has it switched off.
                                      if(nomSoldier>=0) soldierBattle[nomSoldier].nMObstacle.enabled=true;
                                      nomSoldier=(short)(touchSelected1-1000);
                                      soldierBattle[nomSoldier].nMObstacle.enabled=false;
                                      // The low six bits of shield are compared with BASE_ROBOT_1,
                                      // and the same test picks the move speed below.
                                      setObstacle((soldierBattle[nomSoldier].shield&0x3F)<BASE_ROBOT_1);

                                      // The selection rings follow the soldier's x and z and sit
                                      // at a height of 0.03.
                                      rings.transform.position=new Vector3(soldierBattle[nomSoldier].GO.transform.position.x,0.03f,soldierBattle[nomSoldier].GO.transform.position.z);
                                      rings.SetActive(true);
                                      
                                      showMenuInBattle();
                                      
                                      setGround(soldierBattle[nomSoldier]);
                                      setArm(soldierBattle[nomSoldier]);
                                     }
                                  }
                              }
                           else
                              {
                               // A tap off the soldiers is recast on layer 256, which puts the
                               // ground point in hit for the move destination below.
                               touchSelected1=getSelected(screenX,screenY,256);
                               if(doubleTouch)
                                  {
                                   if(helpI==0 || helpI==2)
                                     {
                                      if(touchSelected1==touchSelected)
                                         {
                                          handIs=false;
                                          if(nomSoldier>=0)
                                            {
                                             // The move starts only when the soldier has more than
                                             // 1 time and more than 1 energy. It is flagged with
                                             // P_MOVE, and timeMove is restarted.
                                             if(soldierBattle[nomSoldier].time>1 && soldierBattle[nomSoldier].energy>1)
                                               {
                                                soldierBattle[nomSoldier].nMAgent.enabled=true;
                                                soldierBattle[nomSoldier].nMAgent.destination=new Vector3(hit.point.x,0,hit.point.z);
                                                if((soldierBattle[nomSoldier].shield&0x3F)<BASE_ROBOT_1)
                                                   {
                                                    soldierBattle[nomSoldier].nMAgent.speed=3.5f;
                                                   }
                                                else
                                                   {
                                                    soldierBattle[nomSoldier].nMAgent.speed=6.5f;
                                                   }
                                                stateMenu0|=P_MOVE;
                                                timeMove=0;
                                               }
                                            }
                                         }
                                     }
                                  }
                              }
                          }
                       break;
               // In building mode, a press and release on the same object with a non-negative ID
               // dismantles it.
               case 8: if(touchSelected1>=0)
                          {
                           if(touchSelected1==touchSelected)
                              {
                               dismantleBuildObject(touchSelected1);
                              }
                          }
                       break;
              }
       }

    void touchDragged(float screenX,float screenY)
       {
        if(notTouch) return;
        short touchSelected1;
        switch(stateMenu)
              {
               case 16:
               case  0:
               case  2:
               // When the fire menu is closed, a drag pans the camera. The ground point under the
               // finger is compared with the previous one, and the camera moves by the difference,
               // so the same spot stays under the finger.
               case  8: if(!menuInBattleFire.activeSelf)
                           {
                            touchSelected1=getSelected(screenX,screenY,256);
                            camMain.transform.Translate(lastRayPos.x-hit.point.x,0,lastRayPos.z-hit.point.z,Space.World);
                            // The cast is repeated after the camera moves, so lastRayPos is
                            // measured from the new camera position. Without this, the next step
                            // would apply the same offset again.
                            touchSelected1=getSelected(screenX,screenY,256);
                           }
                        else
                           {
                            // Bits 8 to 13 of arm[0] pick the weapon kind. Kind 11 turns at the
                            // faster rate below and draws no aiming ray.
                            if(((soldierBattle[nomSoldier].arm[0]>>8)&0x3F)!=11)
                               {
                                Destroy(rayShot);
                                rayShot=null;

                                // Rotation is proportional to horizontal movement: a swipe across
                                // the full screen width turns the soldier by 45 degrees.
                                soldierBattle[nomSoldier].GO.transform.Rotate(0,-45*(lastScreenX2-screenX)/screenWidth,0,Space.World);
                                
                                // posRY stores the yaw in hundredths of a degree, from -18000 to
                                // 18000, which fits in a short. For example, 350 degrees becomes
                                // -10 and is stored as -1000.
                                if(soldierBattle[nomSoldier].GO.transform.eulerAngles.y<=180)
                                  {
                                   soldierBattle[nomSoldier].posRY=(short)System.Math.Round(soldierBattle[nomSoldier].GO.transform.eulerAngles.y*100);
                                  }
                                else
                                  {
                                   soldierBattle[nomSoldier].posRY=(short)System.Math.Round((soldierBattle[nomSoldier].GO.transform.eulerAngles.y-360)*100);
                                  }
                                
                                // The rotation is rebuilt from posRY, so the transform matches the
                                // rounded value that is stored.
                                soldierBattle[nomSoldier].GO.transform.rotation=Quaternion.identity;
                                
                                soldierBattle[nomSoldier].GO.transform.Rotate(0,soldierBattle[nomSoldier].posRY/100.0f,0,Space.World);

                                // The soldier's own collider is switched off so the linecast and
                                // raycast do not hit the soldier itself. It is switched back on
                                // right after.
                                soldierBattle[nomSoldier].GO.GetComponent<Collider>().enabled=false;

                                
                                // The ray is drawn only when nothing lies between the soldier's
                                // body and the arm point. It runs from the arm point along the
                                // soldier's forward direction (sin and cos of the yaw) for up to
                                // 300 units.
                                if(!Physics.Linecast(soldierBattle[nomSoldier].GO.transform.position,soldierBattle[nomSoldier].GOArmX[nomArm].transform.position))
                                  {
                                   Physics.Raycast(soldierBattle[nomSoldier].GOArmX[nomArm].transform.position,new Vector3((float)System.Math.Sin(soldierBattle[nomSoldier].GO.transform.eulerAngles.y/radDeg),0,(float)System.Math.Cos(soldierBattle[nomSoldier].GO.transform.eulerAngles.y/radDeg)),out hit,300);
                                   rayShotPoint=hit.point;
                                   // The width is 0.025 times the ratio of tan(fieldOfView/radDeg)
                                   // to the tangent of 10 degrees, so it changes with the zoom.
                                   rayShot=showRay(soldierBattle[nomSoldier].GOArmX[nomArm].transform.position,rayShotPoint,0.025f*(float)(System.Math.Tan(camera1.fieldOfView/radDeg)/System.Math.Tan(10.0/180*System.Math.PI)),matRedRay);
                                  }

                                soldierBattle[nomSoldier].GO.GetComponent<Collider>().enabled=true;
                               }
                            else
                               {
                                // Weapon kind 11 turns at 270 degrees per full screen width, with
                                // the same rounding through posRY.
                                soldierBattle[nomSoldier].GO.transform.Rotate(0,-270*(lastScreenX2-screenX)/screenWidth,0,Space.World);
                                
                                if(soldierBattle[nomSoldier].GO.transform.eulerAngles.y<=180)
                                  {
                                   soldierBattle[nomSoldier].posRY=(short)System.Math.Round(soldierBattle[nomSoldier].GO.transform.eulerAngles.y*100);
                                  }
                                else
                                  {
                                   soldierBattle[nomSoldier].posRY=(short)System.Math.Round((soldierBattle[nomSoldier].GO.transform.eulerAngles.y-360)*100);
                                  }
                                
                                soldierBattle[nomSoldier].GO.transform.rotation=Quaternion.identity;
                                
                                soldierBattle[nomSoldier].GO.transform.Rotate(0,soldierBattle[nomSoldier].posRY/100.0f,0,Space.World);
                               }
                           }
                        break;
              }

        lastRayPos=hit.point;

        // A move of 3 or more pixels (x plus y distance), either from the press point or since the
        // last drag step, turns the gesture into a drag. touchSelected is set to -3, which does
        // not match the -1 or -2 miss codes, so the later touchUp does nothing.
        if(System.Math.Abs(lastScreenX-screenX)+System.Math.Abs(lastScreenY-screenY)>=3 || System.Math.Abs(lastScreenX2-screenX)+System.Math.Abs(lastScreenY2-screenY)>=3)
           {
            touchSelected=-3;
           }

        lastScreenX2=screenX;
        lastScreenY2=screenY;
       }
    
    /// <summary>
    /// Ends the current gesture: touchUp will ignore the release, and the selection is cleared.
    /// </summary>
    void touchBreak()
       {
        notTouch=true;
        touchSelected=-3;
       }
    
    void touchDown2(float screenX0,float screenY0,float screenX1,float screenY1)
       {
        if(showAds) return;
        if(blockTouch) return;
        
        // The ground point under each finger, cast up to 100 units, is the reference that
        // touchDragged2 measures its pan against.
        ray=camera1.ScreenPointToRay(new Vector3(screenX0,screenY0,0));
        Physics.Raycast(ray,out hit,100);
        lastRayPos0=hit.point;
        
        
        ray=camera1.ScreenPointToRay(new Vector3(screenX1,screenY1,0));
        Physics.Raycast(ray,out hit,100);
        lastRayPos1=hit.point;
        lastScreenX0=screenX0;
        lastScreenX1=screenX1;
        lastScreenY0=screenY0;
        lastScreenY1=screenY1;
       }

    void touchDragged2(float screenX0,float screenY0,float screenX1,float screenY1)
       {
        if(showAds) return;
        if(blockTouch) return;

        float xTemp0,zTemp0,xTemp1,zTemp1;

            ray=camera1.ScreenPointToRay(new Vector3(screenX0,screenY0,0));
            Physics.Raycast(ray,out hit,100);
            xTemp0=hit.point.x;
            zTemp0=hit.point.z;
            
            ray=camera1.ScreenPointToRay(new Vector3(screenX1,screenY1,0));
            Physics.Raycast(ray,out hit,100);
            xTemp1=hit.point.x;
            zTemp1=hit.point.z;
        
        // The pan uses the midpoint of the two fingers' ground points. If that midpoint moved 2
        // units in x since the last step, the camera moves 2 units in the opposite x direction.
        float xTemp2=(xTemp0+xTemp1)/2;
        float zTemp2=(zTemp0+zTemp1)/2;

        float xTemp3=(lastRayPos0.x+lastRayPos1.x)/2;
        float zTemp3=(lastRayPos0.z+lastRayPos1.z)/2;
        
        float zzTemp,yyTemp,zzTemp0,yyTemp0;

        zzTemp=camMain.transform.position.x-(xTemp2-xTemp3);
        yyTemp=camMain.transform.position.z-(zTemp2-zTemp3);
        camMain.transform.position=new Vector3(zzTemp,camMain.transform.position.y,yyTemp);
        
        //zoom
        zzTemp0=(float)System.Math.Sqrt((screenX0-screenX1)*(screenX0-screenX1)+(screenY0-screenY1)*(screenY0-screenY1));
        yyTemp0=(float)System.Math.Sqrt((lastScreenX0-lastScreenX1)*(lastScreenX0-lastScreenX1)+(lastScreenY0-lastScreenY1)*(lastScreenY0-lastScreenY1));
        // The change in finger distance is converted to inches with Screen.dpi and multiplied by
        // 30. For example, fingers spreading 100 pixels apart at 300 dpi give 10, which divides
        // the field of view by 1.01^10, about 1.105, so 20 becomes about 18.1.
        zzTemp=30*(zzTemp0-yyTemp0)/Screen.dpi;
        if(zzTemp>0)
          {
           // The limits are checked before each step, so the field of view can go slightly below 1
           // or above 28 on the last step.
           if(camera1.fieldOfView>1)
             camera1.fieldOfView=camera1.fieldOfView/(float)System.Math.Pow(1.01f,zzTemp);
          }
        else
          {
           if(zzTemp<0)
             {
              if(camera1.fieldOfView<28)
                camera1.fieldOfView=camera1.fieldOfView*(float)System.Math.Pow(1.01f,-zzTemp);
             }
          }

        // While aiming, the red ray is rebuilt so its width follows the new field of view.
        if(menuInBattleFire.activeSelf)
          {
           Destroy(rayShot);
           rayShot=showRay(soldierBattle[nomSoldier].GOArmX[nomArm].transform.position,rayShotPoint,0.025f*(float)(System.Math.Tan(camera1.fieldOfView/radDeg)/System.Math.Tan(10.0/180*System.Math.PI)),matRedRay);
          }

        // Both ground points are recast after the camera moved, so the next step compares against
        // positions seen from the new view.
        ray=camera1.ScreenPointToRay(new Vector3(screenX0,screenY0,0));
        Physics.Raycast(ray,out hit,100);
        Vector3 pointHit0=hit.point;
        ray=camera1.ScreenPointToRay(new Vector3(screenX1,screenY1,0));
        Physics.Raycast(ray,out hit,100);
        Vector3 pointHit1=hit.point;
        lastRayPos0=pointHit0;
        lastRayPos1=pointHit1;
        lastScreenX0=screenX0;
        lastScreenX1=screenX1;
        lastScreenY0=screenY0;
        lastScreenY1=screenY1;
       }

    /// <summary>
    /// Identifies the object under a screen point by parsing its collider name as a short, for
    /// example "1003" gives 1003. The cast reaches 300 units and includes trigger colliders. It
    /// returns -1 when the name is not a number and -2 when nothing is hit. As a side effect it
    /// sets ray and hit, which callers read afterwards.
    /// </summary>
    short getSelected(float x,float y,int layers)
       {
        short touchSelected1;
        
        ray=camera1.ScreenPointToRay(new Vector3(x,y,0));
        
        bool raycast;
        
        // A mask of 0 or a negative value casts against all layers.
        if(layers>0)
           {
            raycast=Physics.Raycast(ray,out hit,300,layers,QueryTriggerInteraction.Collide);
           }
        else
           {
            raycast=Physics.Raycast(ray,out hit,300,-1,QueryTriggerInteraction.Collide);
           }

        if(raycast)
          try
             {
              touchSelected1=System.Int16.Parse(hit.collider.name);
             }
          catch(System.FormatException)
             {
              touchSelected1=-1;
             }
        else touchSelected1=-2;

        return touchSelected1;
       }
  }
