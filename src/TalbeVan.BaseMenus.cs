/*
 * Builds and drives several base-screen menus: a budget summary with sponsor actions, a restart
 * dialog, a base capacity report, soldier and helicopter crew lists, and building placement with
 * its dismantle checks. Each menu follows one cycle: a create method switches on the shared root
 * menu so GameObject.Find, which skips inactive objects, can reach the panels beneath it, caches
 * their parts and hides them again. A show method fills the panel, turns on the backdrop fonMenu
 * and the root, and sets stateMenu to that menu's code, while a hidden method turns the root and
 * panel off. List menus instantiate row templates into fixed-size arrays that their hidden method
 * destroys and clears, so each show should follow its hide. The capacity report and the dismantle
 * checks use the same counting helpers over the base picked by nomBase.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class TalbeVan : MonoBehaviour
{
    /// <summary>
    /// Totals the costs of every occupied base (idBase&gt;0) into the budget panel: mt holds counts
    /// and mc costs, with mt[t] and mc[t] for helicopter type t+1, indices 3 to 5 for soldiers,
    /// scientists and technicians, and mc[6] for buildings. The sum of mc, the sponsor sum, a
    /// rank-based figure and funds follow, then at most one sponsor panel is shown.
    /// </summary>
    void showMenuSponsors(){
        int i,j,t;
        int[] mt=new int[6];
        int[] mc=new int[7];
        int c=0;
        menuSponsors.SetActive(true);
        fonMenu.SetActive (true);
        menu.SetActive (true);
        for(i=0;i<4;i++){
        if(bases[i].idBase>0)
        {
                for(j=0;j<3;j++){
                // Bits from 14 up hold the helicopter type; type 0 gives t=-1 and the slot is
                // skipped. Example: tip (2<<14)|5 gives t=1, so mt[1] gains one and mc[1] gains
                // priceHelicopter[1].
                t=(helicopters[i].tip[j]>>14)-1;
                 if(t>=0){
                 mt[t]++;
                 mc[t]+=priceHelicopter[t];
                            }
                }
                // Staff cost is head count times unit price, priceMan[0], [1] and [2] for
                // soldiers, scientists and technicians; e.g. 5 scientists at a price of 20 add 100
                // to mc[4].
                mt[3]+=bases[i].countSoldiers;
                mc[3]+=(bases[i].countSoldiers*priceMan[0]);
                mt[4]+=bases[i].countScientists;
                mc[4]+=(bases[i].countScientists*priceMan[1]);
                mt[5]+=bases[i].countTechnicians;
                mc[5]+=(bases[i].countTechnicians*priceMan[2]);
                for(j=0; j<bases[i].countBuildings; j++)
                {
                // Only finished buildings (ready==0) are billed here; those still being built add
                // nothing, while each entry of buildings2 below is billed whatever its state.
                if(bases[i].buildings[j].ready==0)
                {
                mc[6]+=price2Build[bases[i].buildings[j].tip];
                }
                }
                                for (j=0; j<bases[i].countBuildings2; j++)
                {
                mc[6]+=price2Build[bases[i].buildings2[j].tip];
                }
                // The base itself is priced by its type, used as a direct index into price2Base.
                mc[6]+=price2Base[bases[i].tip];
                }
        }
        for(i=0;i<6;i++){
        budgetCount[i].text=""+mt[i];                        
        }
        // c adds up the seven cost lines for the total in budgetPrice[7].
        for(i=0;i<7;i++){
        budgetPrice[i].text=""+mc[i];
        c+=mc[i];                       
        }
        budgetPrice[7].text=""+c;
        budgetPrice[8].text=""+sponsorSum;
        // Rank-based figure floor(1000*1.5^zvanie): zvanie 0 gives 1000, 2 gives 2250, 3 gives
        // 3375.375 floored to 3375.
        budgetPrice[9].text=""+(int)Math.Floor(1000*Math.Pow(1.5,zvanie));
        budgetPrice[10].text=""+funds;  
       // Both sponsor panels start hidden, and with sponsorCount 0 neither is shown. Otherwise
       // tipAds is read after checkAds(0), and a positive value picks the get panel over the pay
       // panel.
       menuGetSponsors.SetActive(false); 
       menuPaySponsors.SetActive(false);
        if(sponsorCount>0){
            checkAds(0);
            if(tipAds>0)
                menuGetSponsors.SetActive(true);
            else
                menuPaySponsors.SetActive(true);
        }
        stateMenu=4;                         
    }   
    /// <summary>
    /// Turns off the root and this panel; the backdrop fonMenu is left as it is.
    /// </summary>
    void hiddenMenuSponsors(){  
        menu.SetActive(false);  
        menuSponsors.SetActive (false);        
    }   
    
    
    
    
    
    
    
    /// <summary>
    /// The root is switched on first because GameObject.Find skips inactive objects; the panel is
    /// then hidden until showMenuRestart.
    /// </summary>
    void createMenuRestart(){        
        menu.SetActive(true);        
        menuRestart = GameObject.Find("MenuRestart");
        hiddenMenuRestart();        
    }   
     void showMenuRestart(){        
        menuRestart.SetActive(true);        
        fonMenu.SetActive (true);
        menu.SetActive (true);
        stateMenu=5;        
    }   
    void hiddenMenuRestart(){  
        menu.SetActive(false);  
        menuRestart.SetActive (false);        
    } 
    
    
    
    
    /// <summary>
    /// Caches, for each of the 13 report lines, its TextInfo label and the two RawImages Diag0 and
    /// its child Diag1 that are later passed to showDiag. The array order is the index order in the
    /// comment above showMenuBaseInfo.
    /// </summary>
    void createMenuBaseInfo(){        
        menu.SetActive(true); 
        menuBaseInfo=GameObject.Find("MenuBaseInfo");
        // Each named object must be active under the root and hold TextInfo and Diag0 children;
        // otherwise transform.Find returns null and reading .gameObject throws.
        string[] nameObjects={ "TextSoldiers", "TextScientists", "TextTechnicians", "TextLiving", "TextDining", "TextHospital", "TextShowers","TextLaboratory","TextStores","TextWork","TextHelipad","TextBuildings","TextOtherObjects"};
        GameObject m;

        menuBaseInfoText=new Text[nameObjects.Length];
        menuBaseInfoDiag0=new RawImage[nameObjects.Length];
        menuBaseInfoDiag1=new RawImage[nameObjects.Length];
        
        for(int i=0;i<nameObjects.Length;i++){
            m=GameObject.Find(nameObjects[i]);
           menuBaseInfoText[i]=m.transform.Find("TextInfo").gameObject.GetComponent<Text>();
           menuBaseInfoDiag0[i]=m.transform.Find("Diag0").gameObject.GetComponent<RawImage>();
           menuBaseInfoDiag1[i]=menuBaseInfoDiag0[i].transform.Find("Diag1").gameObject.GetComponent<RawImage>();

        }
        hiddenMenuBaseInfo();        
    }   

//  0 Soldiers,1 Scientists,2 Technicians,3 Living,4 Dining,5 Hospital, 6 Showers, 7 Laboratory,8 Stores, 9 Work,10 Helipad,11 Buildings,12 OtherObjects

    void showMenuBaseInfo(){        
        // Fills each report line of base nomBase with "used:capacity" and a showDiag bar, then
        // shows the panel with stateMenu 6. Soldiers in use are non-robot units of this base whose
        // nomerHelicopter is not 100, set against countSoldiers.
        int count=0;
    int i;
        for(i=0; i<maxSoldiers;i++)
        if(soldiers[i].idBase==bases[nomBase].idBase && soldiers[i].nomerHelicopter!=100 && ((soldiers[i].shield&0x3f)<BASE_ROBOT_1))count++;
        showDiag(count,bases[nomBase].countSoldiers,20,300,menuBaseInfoDiag0[0],menuBaseInfoDiag1[0]);
        menuBaseInfoText[0].text=""+count+":"+bases[nomBase].countSoldiers;
        
        // Scientists in use are the sum of all research counts, checked against hired scientists
        // and against laboratory places.
        count=countingResearch();
        showDiag(count,bases[nomBase].countScientists,100,300,menuBaseInfoDiag0[1],menuBaseInfoDiag1[1]);
        // Capacity is 10 researchers per laboratory. The figure in brackets counts buildings of
        // that type with ready>0, which countBuildBuild counts as not yet finished.
        showDiag(count,bases[nomBase].countLaboratories*10,150,300,menuBaseInfoDiag0[7],menuBaseInfoDiag1[7]);
        menuBaseInfoText[1].text=""+count+":"+bases[nomBase].countScientists;
        // Example: countLaboratories 2, one laboratory building with ready>0 and 14 researchers
        // give "14:20 (+10)".
        i=countBuildBuild(5);
        if(i==0)menuBaseInfoText[7].text=""+count+":"+bases[nomBase].countLaboratories*10;
        else menuBaseInfoText[7].text=""+count+":"+bases[nomBase].countLaboratories*10+" (+"+i*10+")";

        // Technicians in use come from countingProduct and are set against hired technicians and
        // 10 places per countWorks, building type 7.
        count=countingProduct();
        showDiag(count,bases[nomBase].countTechnicians,100,300,menuBaseInfoDiag0[2],menuBaseInfoDiag1[2]);
        menuBaseInfoText[2].text=""+count+":"+bases[nomBase].countTechnicians;
        showDiag(count,bases[nomBase].countWorks*10,100,300,menuBaseInfoDiag0[9],menuBaseInfoDiag1[9]);
        i=countBuildBuild(7);
        if(i==0)menuBaseInfoText[9].text=""+count+":"+bases[nomBase].countWorks*10;
        else menuBaseInfoText[9].text=""+count+":"+bases[nomBase].countWorks*10+" (+"+i*10+")";

        // Living, dining and shower places are all set against the whole staff: 4 per countLivings
        // (type 1), 16 per countDinings (type 2), 30 per countShowers (type 4). Example: 9 staff,
        // 2 livings and one more being built give "9:8 (+4)".
        count=bases[nomBase].countSoldiers+bases[nomBase].countScientists+bases[nomBase].countTechnicians;
        showDiag(count,bases[nomBase].countLivings*4,150,300,menuBaseInfoDiag0[3],menuBaseInfoDiag1[3]);
        i=countBuildBuild(1);
        if(i==0)menuBaseInfoText[3].text=""+count+":"+bases[nomBase].countLivings*4;
        else menuBaseInfoText[3].text=""+count+":"+bases[nomBase].countLivings*4+" (+"+i*4+")";

        showDiag(count,bases[nomBase].countDinings*16,150,300,menuBaseInfoDiag0[4],menuBaseInfoDiag1[4]);
        i=countBuildBuild(2);
        if(i==0)menuBaseInfoText[4].text=""+count+":"+bases[nomBase].countDinings*16;
        else menuBaseInfoText[4].text=""+count+":"+bases[nomBase].countDinings*16+" (+"+i*16+")";

        
        showDiag(count,bases[nomBase].countShowers*30,150,300,menuBaseInfoDiag0[6],menuBaseInfoDiag1[6]);
        i=countBuildBuild(4);
        if(i==0)menuBaseInfoText[6].text=""+count+":"+bases[nomBase].countShowers*30;
        else menuBaseInfoText[6].text=""+count+":"+bases[nomBase].countShowers*30+" (+"+i*30+")";

        
        // Hospital places are 2 wounded per hospital, building type 3.
        count=countingWounded();
        showDiag(count,bases[nomBase].countHospitals*2,150,300,menuBaseInfoDiag0[5],menuBaseInfoDiag1[5]);
        i=countBuildBuild(3);
        if(i==0)menuBaseInfoText[5].text=""+count+":"+bases[nomBase].countHospitals*2;
        else menuBaseInfoText[5].text=""+count+":"+bases[nomBase].countHospitals*2+" (+"+i*2+")";

        // Empty arrays make countingStore report only the current store load; capacity is 64 per
        // store, building type 6.
        count=countingStore(new ushort[0], new ushort[0], nomBase);
        showDiag(count,bases[nomBase].countStores*64,256,300,menuBaseInfoDiag0[8],menuBaseInfoDiag1[8]);
        i=countBuildBuild(6);
        if(i==0)menuBaseInfoText[8].text=""+count+":"+bases[nomBase].countStores*64;
        else menuBaseInfoText[8].text=""+count+":"+bases[nomBase].countStores*64+" (+"+i*64+")";

        // Helicopters are set against helipads one to one, with no under-construction figure.
        count=countingHelicopter(nomBase);
        showDiag(count,bases[nomBase].countHelipads,3,300,menuBaseInfoDiag0[10],menuBaseInfoDiag1[10]);
        menuBaseInfoText[10].text=""+count+":"+bases[nomBase].countHelipads;

                
        // Building limits are looked up with the base type minus one, so tip is 1-based here.
        showDiag(bases[nomBase].countBuildings,buildBase[bases[nomBase].tip-1],97,300,menuBaseInfoDiag0[11],menuBaseInfoDiag1[11]);
        menuBaseInfoText[11].text=""+bases[nomBase].countBuildings+":"+buildBase[bases[nomBase].tip-1];

        showDiag(bases[nomBase].countBuildings2,build2Base[bases[nomBase].tip-1],400,300,menuBaseInfoDiag0[12],menuBaseInfoDiag1[12]);
        menuBaseInfoText[12].text=""+bases[nomBase].countBuildings2+":"+build2Base[bases[nomBase].tip-1];
        
        menuBaseInfo.SetActive(true);
        fonMenu.SetActive (true);
        menu.SetActive (true);
        
        stateMenu=6;             
    }   
    /// <summary>
    /// Counts buildings of the given type in base nomBase with ready above zero; ready 0 marks a
    /// finished building, so these are the ones still being built, used for the "(+n)" suffixes.
    /// </summary>
    int countBuildBuild(int tip){
        int i;
        int count=0;
        for(i=0;i<bases[nomBase].countBuildings;i++){
        if(bases[nomBase].buildings[i].ready>0 && bases[nomBase].buildings[i].tip==tip)count++;
        }
        
        return count;
    }


    void hiddenMenuBaseInfo(){  
        menu.SetActive(false);  
        menuBaseInfo.SetActive (false);        
    }   
    
    
    
    
    /// <summary>
    /// The healthy and wounded row templates are found once and deactivated, so only their
    /// instantiated copies appear in the list.
    /// </summary>
    void createMenuSoldiers(){
        menu.SetActive(true);  
        menuSoldiers = GameObject.Find("MenuSoldiers");
        menuSoldiersContent = GameObject.Find("MenuSoldiersContent"); 
        menuSoldiersSoldier = GameObject.Find("MenuSoldiersSoldier");
        menuSoldiersSoldier.SetActive(false);
        menuSoldiersWounded = GameObject.Find("MenuSoldiersWounded");
        menuSoldiersWounded.SetActive(false);
        menuSoldiersScroll = GameObject.Find("MenuSoldiersScroll View").GetComponent<ScrollRect>();
        hiddenMenuSoldiers();
    }
    /// <summary>
    /// Lists every soldier of base nomBase: healthy non-robots get a row with name and craft, units
    /// with ready nonzero get a wounded row, and healthy robots get none. count advances for all of
    /// them, so a robot leaves its slot in menuSoldiersSoldiers null, which hiddenMenuSoldiers
    /// allows for.
    /// </summary>
    void showMenuSoldiers(){
        int count=0;
        menuSoldiers.SetActive(true);
        fonMenu.SetActive (true);
        menu.SetActive (true);
        stateMenu = 7;
        // maxSoldiers is the size of the soldiers array. The list may hold at most maxSoldierBase
        // rows, because hiddenMenuSoldiers clears only that many slots.
        for(int i=0;i<maxSoldiers;i++){
            if(soldiers[i].idBase==bases[nomBase].idBase){
                if(soldiers[i].ready==0){
                    if((soldiers[i].shield&0x3f)<BASE_ROBOT_1){
                        menuSoldiersSoldiers[count] = Instantiate(menuSoldiersSoldier, Vector3.zero, Quaternion.identity);
                        menuSoldiersSoldiers[count].SetActive(true);   
                        // worldPositionStays false keeps the template's local position, rotation
                        // and scale under the scroll content.
                        menuSoldiersSoldiers[count].transform.SetParent(menuSoldiersContent.transform, false);
                        GameObject t1= menuSoldiersSoldiers[count].transform.Find("MenuSoldiersButtonName").gameObject;
                        // The name button is renamed to the soldiers index i, so the row's
                        // GameObject name tells which soldier it stands for.
                        t1.name=""+i;                        
                        // idSoldier packs the first-name index in bits 8 and up and the surname
                        // index in the low byte; e.g. 0x0305 reads names[3] and familes[5].
                        t1.transform.Find ("MenuSoldiersButtonNameText").gameObject.GetComponent<Text> ().text=names[soldiers[i].idSoldier>>8]+" "+familes[soldiers[i].idSoldier&0xff];
                        
                        // nomerHelicopter 100 selects nameHelicopter[0]; any other value indexes
                        // this base's helicopter slots, labelled by type (tip>>14) and number (low
                        // 14 bits).
                        if(soldiers[i].nomerHelicopter==100)
                        menuSoldiersSoldiers[count].transform.Find ("MenuSoldiersButtonCraftText").gameObject.GetComponent<Text> ().text=nameHelicopter[0];
                        else
                        menuSoldiersSoldiers[count].transform.Find ("MenuSoldiersButtonCraftText").gameObject.GetComponent<Text> ().text=nameHelicopter[helicopters[nomBase].tip[soldiers[i].nomerHelicopter]>>14]+" "+(helicopters[nomBase].tip[soldiers[i].nomerHelicopter]&0x3fff);
                    }
                    
                }else{
                    
                    menuSoldiersSoldiers[count] = Instantiate(menuSoldiersWounded, Vector3.zero, Quaternion.identity);
                    menuSoldiersSoldiers[count].SetActive(true);   
                    menuSoldiersSoldiers[count].transform.SetParent(menuSoldiersContent.transform, false);   
                    menuSoldiersSoldiers[count].GetComponent<Text> ().text=names[soldiers[i].idSoldier>>8]+" "+familes[soldiers[i].idSoldier&0xff];
                    
                }
                
                count++;
                
            }
        }
    }   
    /// <summary>
    /// Destroys each list row and clears its slot so the next showMenuSoldiers fills from index 0
    /// again.
    /// </summary>
    void hiddenMenuSoldiers(){   
        for(int i=0; i<maxSoldierBase;i++){
            if(menuSoldiersSoldiers[i]!=null){
                Destroy(menuSoldiersSoldiers[i]);
                menuSoldiersSoldiers[i]=null;
            }
        }
        menu.SetActive(false);  
        menuSoldiers.SetActive (false);        
    }   
    
    
    
    /// <summary>
    /// Same setup as the soldier list, plus the header and the two capacity labels.
    /// </summary>
    void createMenuHelicopter(){
        menu.SetActive(true);  
        menuHelicopter = GameObject.Find("MenuHelicopter");
        menuHelicopterHeader=menuHelicopter.transform.Find("Header").gameObject.GetComponent <Text> ();        
        menuHelicopterAvailableText= GameObject.Find("MenuHelicopterAvailableText").GetComponent<Text>();
        menuHelicopterUsedText= GameObject.Find("MenuHelicopterUsedText").GetComponent<Text>();
        menuHelicopterContent = GameObject.Find("MenuHelicopterContent"); 
        menuHelicopterSoldier = GameObject.Find("MenuHelicopterSoldier");
        menuHelicopterSoldier.SetActive(false);
        menuHelicopterWounded = GameObject.Find("MenuHelicopterWounded");
        menuHelicopterWounded.SetActive(false);
        menuHelicopterScroll = GameObject.Find("MenuHelicopterScroll View").GetComponent<ScrollRect>();        
        hiddenMenuHelicopter();
    }
    
    /// <summary>
    /// Crew screen for helicopter nomHelicopter of base nomBase: lists the base's soldiers and
    /// robots with craft buttons, then store items of the BASE_TANK_* types, and shows free and
    /// used places. c1 and c2 count people and robots already assigned to this helicopter. Sets
    /// stateMenu to 22.
    /// </summary>
    void showMenuHelicopter(){
        int count=0;
    int c1=0,c2=0;
        int i,j;
        menuHelicopter.SetActive(true);
        fonMenu.SetActive (true);
        menu.SetActive (true);
        stateMenu = 22;        
        menuHelicopterHeader.text=nameHelicopter[helicopters[nomBase].tip[nomHelicopter]>>14]+" "+(helicopters[nomBase].tip[nomHelicopter]&0x3fff);
        for(i=0; i<maxSoldiers; i++){
            if(soldiers[i].idBase==bases[nomBase].idBase){
                if(soldiers[i].ready==0){
                    menuHelicopterSoldiers[count] = Instantiate(menuHelicopterSoldier, Vector3.zero, Quaternion.identity);
                    menuHelicopterSoldiers[count].SetActive(true);
                    menuHelicopterSoldiers[count].transform.SetParent(menuHelicopterContent.transform, false);
                    // Only non-robots get a clickable name button, renamed to index i, with the
                    // plain name label hidden.
                    if((soldiers[i].shield&0x3f)<BASE_ROBOT_1){
                        GameObject t1=menuHelicopterSoldiers[count].transform.Find("MenuHelicopterButtonName").gameObject;
                        t1.name=""+i;
                        menuHelicopterSoldiers[count].transform.Find("MenuHelicopterNameText").gameObject.SetActive(false);
                        t1.transform.Find("MenuHelicopterButtonNameText").gameObject.GetComponent<Text>().text=names[soldiers[i].idSoldier>>8]+" "+familes[soldiers[i].idSoldier&0xff];
                       }
                    else{
                        // Robots get a plain label instead: nameArm of the low six shield bits,
                        // model 1+(shield>>6) and the low byte of idSoldier. Example: shield 70
                        // gives index 6 and "m2".
                        menuHelicopterSoldiers[count].transform.Find("MenuHelicopterButtonName").gameObject.SetActive(false);
                        menuHelicopterSoldiers[count].transform.Find("MenuHelicopterNameText").gameObject.GetComponent<Text>().text=nameArm[soldiers[i].shield&0x3f]+" m"+(1+(soldiers[i].shield>>6))+" #"+(soldiers[i].idSoldier&0xff);
                    }
                    
                    // Every healthy unit, robot or not, gets a craft button named with its
                    // soldiers index.
                    GameObject t2=menuHelicopterSoldiers[count].transform.Find("MenuHelicopterButtonCraft").gameObject;
                        t2.name=""+i;
                        if(soldiers[i].nomerHelicopter==100)
                        t2.transform.Find ("MenuHelicopterButtonCraftText").gameObject.GetComponent<Text> ().text=nameHelicopter[0];
                        else
                        {
                        t2.transform.Find ("MenuHelicopterButtonCraftText").gameObject.GetComponent<Text> ().text=nameHelicopter[helicopters[nomBase].tip[soldiers[i].nomerHelicopter]>>14]+" "+(helicopters[nomBase].tip[soldiers[i].nomerHelicopter]&0x3fff);
                                        // Units already aboard this helicopter are tallied, people
                                        // into c1 and robots into c2, for the capacity line at the
                                        // end.
                                        if(soldiers[i].nomerHelicopter==nomHelicopter){
                                            if((soldiers[i].shield&0x3f)<BASE_ROBOT_1)c1++;
                                            else c2++;
                                        }
                        
                        }
                }
                 else{
                    
                    menuHelicopterSoldiers[count] = Instantiate(menuHelicopterWounded, Vector3.zero, Quaternion.identity);
                    menuHelicopterSoldiers[count].SetActive(true);   
                    menuHelicopterSoldiers[count].transform.SetParent(menuHelicopterContent.transform, false);   
                    menuHelicopterSoldiers[count].GetComponent<Text> ().text=names[soldiers[i].idSoldier>>8]+" "+familes[soldiers[i].idSoldier&0xff];
                    
                }
                
                count++;
            }
        }
        // Store codes hold the item type in bits 8 to 13 of arm and the model minus one from bit
        // 14 up; only the six BASE_TANK_* types get a row.
        for(j=0;j<bases[nomBase].countStore;j++){
        switch((bases[nomBase].store[j].arm>>8)&0x3f){
        case BASE_TANK_0_TRACK:
        case BASE_TANK_0_SIDE:
        case BASE_TANK_2_TRACK:
        case BASE_TANK_2_SIDE:
        case BASE_TANK_4_TRACK:
        case BASE_TANK_4_SIDE:
        menuHelicopterSoldiers[count] = Instantiate(menuHelicopterSoldier, Vector3.zero, Quaternion.identity);
                    menuHelicopterSoldiers[count].SetActive(true);
                    menuHelicopterSoldiers[count].transform.SetParent(menuHelicopterContent.transform, false);
                        menuHelicopterSoldiers[count].transform.Find("MenuHelicopterNameText").gameObject.GetComponent<Text>().text=nameArm[(bases[nomBase].store[j].arm>>8)&0x3f]+" m"+((bases[nomBase].store[j].arm>>14)+1) +" (on store)";
                        menuHelicopterSoldiers[count].transform.Find("MenuHelicopterButtonName").gameObject.SetActive(false);
                        GameObject t2=menuHelicopterSoldiers[count].transform.Find("MenuHelicopterButtonCraft").gameObject;
                        // Store rows name their craft button with the store index plus 1000, e.g.
                        // store slot 2 becomes "1002".
                        t2.name=""+(j+1000);
                        t2.transform.Find ("MenuHelicopterButtonCraftText").gameObject.GetComponent<Text> ().text=nameHelicopter[0];
                        // count only grows for rows actually made; hiddenMenuHelicopter clears 38
                        // slots, so soldier and store rows together must fit in 38.
                        count++;
        break;
        }
        }
        // Free places: people left is sizeHelicopter[type-1]-c1, robots left is type-1-c2.
        // Example: a type 3 helicopter holding 4 people and 1 robot shows sizeHelicopter[2]-4,
        // then "+1".
        menuHelicopterAvailableText.text=constString[117]+": "+(sizeHelicopter[(helicopters[nomBase].tip[nomHelicopter]>>14)-1]-c1)+"+"+((helicopters[nomBase].tip[nomHelicopter]>>14)-1-c2);
        menuHelicopterUsedText.text=constString[118]+": "+c1+"+"+c2;
    }   
    /// <summary>
    /// Clears the 38 row slots that showMenuHelicopter fills.
    /// </summary>
    void hiddenMenuHelicopter(){ 
        for(int i=0; i<38;i++){
            if(menuHelicopterSoldiers[i]!=null){
                Destroy(menuHelicopterSoldiers[i]);
                menuHelicopterSoldiers[i]=null;
            }
        }
        menu.SetActive(false);  
        menuHelicopter.SetActive (false);        
    }   
    
    
    /// <summary>
    /// Caches the button row, Back, Put and the Rotate button nested inside Put.
    /// </summary>
    void createMenuBuild(){
        menu.SetActive(true);  
        menuBuild=GameObject.Find("MenuBuild");
        menuBuildButtons=menuBuild.transform.Find("MenuBuildButtons").gameObject;
        menuBuildButtonBack=menuBuild.transform.Find("ButtonBack").gameObject;
        menuBuildButtonPut=menuBuild.transform.Find("MenuBuildButtonPut").gameObject;
        menuBuildButtonRotate=menuBuildButtonPut.transform.Find("MenuBuildButtonRotate").gameObject;        
        hiddenMenuBuild();
    }
    /// <summary>
    /// Enters build mode for base nomBase: setCamMenuBuild and createPole(1,nomBase) prepare the
    /// view, the backdrop goes off so the scene shows, only the build buttons and Back stay
    /// visible, and stateMenu becomes 8.
    /// </summary>
    void showMenuBuild(){
        setCamMenuBuild();
        createPole(1,nomBase);
        menuBuild.SetActive(true);
        fonMenu.SetActive (false);
        menuBuildButtons.SetActive(true);
        menuBuildButtonPut.SetActive(false);
        menuBuildButtonBack.SetActive(true);    // showBuildObject hides it for the centre building
        menu.SetActive (true);
        showMenuCam();
        stateMenu = 8;
    }
    void hiddenMenuBuild(){  
        menu.SetActive(false);  
        menuBuild.SetActive (false);        
    }   
    /// <summary>
    /// Starts placing type tipBuildObject: a fixed camera, a preview instance attached to it, the
    /// Put button in place of the build list, and stateMenu 16.
    /// </summary>
    void showBuildObject(){
        // Fixed view at (106,150,106), pitched 45 degrees and turned -135 degrees, with a narrow
        // 24 degree field, full-screen viewport and drawing only between 100 and 450 units.
        camMain.transform.position=new Vector3(106,150,106);
        camMain.transform.rotation=Quaternion.identity;
        camMain.transform.Rotate(45,-135,0);
        camera1.fieldOfView=24;
        camera1.rect=new Rect(0,0,1,1);
        camera1.nearClipPlane=100;
        camera1.farClipPlane=450;
        menuBuildButtons.SetActive(false);
        menuBuildButtonPut.SetActive(true);
        // Rotate is offered only for types below 8.
        if(tipBuildObject<8)
        menuBuildButtonRotate.SetActive(true);
        else
        menuBuildButtonRotate.SetActive(false);
        stateMenu = 16;
        buildObjectTrigger=0;
        // buildObjectTrigger and the Put button colour are reset before the new preview exists.
        menuBuildButtonPut.GetComponent<RawImage>().color=Color.white;
        buildObject = Instantiate( proBuild[1,tipBuildObject], Vector3.zero, Quaternion.identity);
        // Types 9 to 14 start turned 45 degrees about the vertical axis.
        if(tipBuildObject>=9 && tipBuildObject<=14) buildObject.transform.Rotate (0,45,0);
        // A kinematic Rigidbody lets Unity raise collision and trigger events for the preview
        // without physics moving it, alongside the Collisions component.
        buildObject.AddComponent<Rigidbody> ().isKinematic = true;
        buildObject.AddComponent<Collisions> ();
        // Parented with its world position kept, so from then on the preview moves with the
        // camera.
        buildObject.transform.SetParent(camMain.transform,true);
        if(tipBuildObject==0)
        menuBuildButtonBack.SetActive(false);
        else
        menuBuildButtonBack.SetActive(true);
    }
    /// <summary>
    /// sendNewObject is called while buildObject still exists; the preview is destroyed and
    /// dropPole runs only after it.
    /// </summary>
    void putBuildObject(){
        sendNewObject();
        dropBuildObject();
        dropPole();

    }
    /// <summary>
    /// Ends placement: restores the build buttons, hides Put and destroys the preview, without
    /// calling dropPole.
    /// </summary>
    void dropBuildObject(){
        menuBuildButtons.SetActive(true);
        menuBuildButtonPut.SetActive(false);
        Destroy(buildObject);
    }
    /// <summary>
    /// Checks whether object nom of base nomBase may be dismantled and shows the matching message,
    /// keeping nom in nomDismantleObject. nom 0 has its own message, 1 to 99 index buildings and
    /// 100 up index buildings2 at nom-100. Refusals use constString[81] with last argument 0;
    /// messages ending in constString[82] pass 1.
    /// </summary>
    void dismantleBuildObject(short nom){
        nomDismantleObject=nom;
        
        if(nom==0){
            // With more than one base, text 79 and last argument 1; with a single base, text 80
            // and 0.
            if(kolBase>1)
            showMessage(constString[78]+"\r\n"+constString[79],0,1);
            else
            showMessage(constString[78]+"\r\n"+constString[80],0,0);
        }
        else{
            if(nom<100){
                if(bases[nomBase].buildings[nom].ready==0){
                    switch(bases[nomBase].buildings[nom].tip){
                    
                    case 1:
                        // A finished building is checked as if already gone: demand must fit the
                        // capacity of one building fewer. Example: 9 staff and 3 livings give 9 >
                        // 4*2 = 8, so dismantling is refused.
                        if((bases[nomBase].countSoldiers+bases[nomBase].countScientists+bases[nomBase].countTechnicians)>4*(bases[nomBase].countLivings-1)){
                        showMessage(nameOblect[bases[nomBase].buildings[nom].tip]+"\r\n\r\n"+constString[81],0,0);
                            return;
                        }
                    break;
                    
                    case 2:
                        if((bases[nomBase].countSoldiers+bases[nomBase].countScientists+bases[nomBase].countTechnicians)>16*(bases[nomBase].countDinings-1)){
                        showMessage(nameOblect[bases[nomBase].buildings[nom].tip]+"\r\n\r\n"+constString[81],0,0);
                            return;
                        }
                    break;
                    
                    case 3:
                        if(countingWounded()>2*(bases[nomBase].countHospitals-1)){
                        showMessage(nameOblect[bases[nomBase].buildings[nom].tip]+"\r\n\r\n"+constString[81],0,0);
                            return;
                        }
                    break;
                    
                    case 4:
                        if((bases[nomBase].countSoldiers+bases[nomBase].countScientists+bases[nomBase].countTechnicians)>30*(bases[nomBase].countShowers-1)){
                        showMessage(nameOblect[bases[nomBase].buildings[nom].tip]+"\r\n\r\n"+constString[81],0,0);
                            return;
                        }
                    break;
                    
                    case 5:
                       if(countingResearch()>10*(bases[nomBase].countLaboratories-1)){
                        showMessage(nameOblect[bases[nomBase].buildings[nom].tip]+"\r\n\r\n"+constString[81],0,0);
                            return;
                        }
                    break;
                    
                    case 6:
                        if(countingStore(new ushort[0],new ushort[0],nomBase)>64*(bases[nomBase].countStores-1)){
                        showMessage(nameOblect[bases[nomBase].buildings[nom].tip]+"\r\n\r\n"+constString[81],0,0);
                            return;
                        }
                    break;
                    
                    case 7:
                        if(countingProduct()>10*(bases[nomBase].countWorks-1)){
                        showMessage(nameOblect[bases[nomBase].buildings[nom].tip]+"\r\n\r\n"+constString[81],0,0);
                            return;
                        }
                    break;
                    
                    case 8:
                        if(countingHelicopter(nomBase)>(bases[nomBase].countHelipads-1)){
                        showMessage(nameOblect[bases[nomBase].buildings[nom].tip]+"\r\n\r\n"+constString[81],0,0);
                            return;
                        }
                    break;
                    default:
                    break;
                    }
                    // Reached by types that pass their check and by types that have none.
                    showMessage(nameOblect[bases[nomBase].buildings[nom].tip]+"\r\n\r\n"+constString[82],0,1);
                }
                else
                    if(bases[nomBase].buildings[nom].ready>timeGame){
                        showMessage(constString[130]+" "+nameOblect[bases[nomBase].buildings[nom].tip]+".\n"+constString[131]+" "+Math.Ceiling((bases[nomBase].buildings[nom].ready-timeGame)/1800f)+" "+ constString[132]+".\r\n\r\n"+constString[82],0,1);
                    }else{
                        
                        // Once timeGame has reached ready, the time left is shown as <1.
                        showMessage(constString[130]+" "+nameOblect[bases[nomBase].buildings[nom].tip]+".\n"+constString[131]+" <1 "+ constString[132]+".\r\n\r\n"+constString[82],0,1);
                    }
            }else{
                // buildings2 entries other than type 8 pass tip-8 as the message's second
                // argument; type 8 gets the same helipad check as in buildings.
                if(bases[nomBase].buildings2[nom-100].tip!=8) 
                showMessage("\r\n\r\n\r\n"+constString[82],bases[nomBase].buildings2[nom-100].tip-8,1);
                else{
                    if(countingHelicopter(nomBase)>(bases[nomBase].countHelipads-1)){
                        showMessage(nameOblect[bases[nomBase].buildings2[nom-100].tip]+"\r\n\r\n"+constString[81],0,0);
                    }else
                    showMessage(nameOblect[bases[nomBase].buildings2[nom-100].tip]+"\r\n\r\n"+constString[82],0,1);
                }
            }
            
        }
    }
    /// <summary>
    /// Wounded means a non-robot of base nomBase with ready above zero.
    /// </summary>
    short countingWounded(){
        short count=0;
        int i;
        for(i=0; i<maxSoldiers;i++) if(soldiers[i].idBase==bases[nomBase].idBase && soldiers[i].ready>0 && ((soldiers[i].shield&0x3f)<BASE_ROBOT_1))count++;
        return count;
    }   
    /// <summary>
    /// Sums the count of each research entry of base nomBase, the figure the report treats as
    /// scientists in use.
    /// </summary>
    short countingResearch(){
        short count=0;
    int i;
            for(i=0;i<bases[nomBase].countResearch;i++){
                count+=bases[nomBase].research[i].count;
            }
            return count;
    }   
    /// <summary>
    /// Returns the store load of base nomBase (the parameter, not the field) after adding pending
    /// items: mt1[j] are arm codes and mc1[j] their counts, read in pairs, so mc1 must be at least
    /// as long as mt1. Empty arrays give the current load; 0xffff is returned when a new code would
    /// need a 65th slot.
    /// </summary>
    ushort countingStore(ushort[] mt1,ushort[] mc1,int nomBase){        
        int i,j;
        ushort result=0;
        // New Store entries receive the arm and count values, so pending additions never change
        // the base's own store; countStore must not exceed 64.
        Store[] mStore=new Store[64];
        byte mSum=0;
        int k=mt1.Length;
        for(i=0; i<bases[nomBase].countStore; i++){
            mStore[i]=new Store();
            mStore[i].arm=bases[nomBase].store[i].arm;
            mStore[i].count=bases[nomBase].store[i].count;
        }
        mSum=bases[nomBase].countStore;
        for(j=0; j<k; j++){
            // Zero counts are skipped. A matching code adds to its entry; otherwise the loop ends
            // with i equal to mSum and the item is appended there. Example: codes A,B with pending
            // (A,3),(C,2) give A+3, B and a new C with 2.
            if(mc1[j]>0){
                for(i=0;i<mSum;i++){
                    if(mStore[i].arm==mt1[j]){
                        mStore[i].count+=mc1[j];
                        break;
                    }
                }
                if(i>=mSum){
                    if(mSum>=64) return 0xffff;
                    mStore[i]=new Store();
                    mStore[i].arm=mt1[j];
                    mStore[i].count=mc1[j];
                    mSum++;
                }
            }
        }
        // The load is the sum of countingStore1 over each merged entry.
        for(i=0; i<mSum;i++) result+=countingStore1(mStore[i].arm,mStore[i].count);
        return result;        
    }   
   }
