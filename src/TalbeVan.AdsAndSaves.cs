using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using System;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;
using System.IO;
#if UNITY_ANDROID || UNITY_EDITOR
using Assets.SimpleAndroidNotifications;
#endif
public partial class TalbeVan : MonoBehaviour
{
    void RequestInterstitial()
    {
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
        // Load the interstitial with the request.
    }

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        InterstitialFailedToLoad = 0;
    }

    private void InterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        InterstitialFailedToLoad++;
        if (InterstitialFailedToLoad < 3)
        {
            RequestInterstitial();
        }
    }

    private void InterstitialAdClosed(object sender, EventArgs args)
    {
        endAds(true);
        RequestInterstitial();
    }
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        RewardBasedVideoFailedToLoad = 0;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        RewardBasedVideoFailedToLoad++;
        if (RewardBasedVideoFailedToLoad < 3)
        {
            RequestRewardBasedVideo();
        }
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        endAds(false);
        RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        endAds(true);
        RequestRewardBasedVideo();
    }
    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        endAds(true);
        RequestRewardBasedVideo();
    }
    private void endAds(bool result)
    {
        if (showAds == true)
        {
            showAds = false;
            if (result == true)
            {
                switch (adsAct)
                {
                    case 11:
                        showMenuSponsors();
                        sendSponsors();
                        break;
                    case 12:
                        showMenuMain();
                        sendSkipTime();
                        break;
                }
            }
            else {
                
                switch (adsAct)
                {
                    case 11:
                        showMenuSponsors();
                        break;
                    case 12:
                        showMenuMain();
                        break;
                }
            }
        }
    }
    void RequestRewardBasedVideo()
    {
        string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
    }
    void InitRewardBasedVideo()
    {
        #if UNITY_EDITOR
        string appId = "unused";
        #elif UNITY_ANDROID
        string appId = "YOUR_ANDROID_APP_ID";
        #elif UNITY_IPHONE
        string appId = "YOUR_IOS_APP_ID";
        #else
            string appId = "unexpected_platform";
        #endif
        MobileAds.Initialize(appId);
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        RequestRewardBasedVideo();
    }
    static GameObject waitAdsPage = null;

    void createFPS()
    {
        fpsNow = GameObject.Find("FPSNow").GetComponent<Text>();
        GameObject.Find("CanvasFPS").SetActive(false);
    }
    void saveOptions()
    {
        saveVars.openSaveLevel("options");
        saveVars.saveLong(keyGame); saveVars.saveShort(verSave);
        saveVars.saveInt(fps);
        saveVars.saveInt(speedTrace);
        saveVars.saveInt(volume);
        saveVars.saveBool(flagSpec);
        saveVars.close();
    }
    void loadOptions()
    {
        if (saveVars.openLoadLevel("options", keyGame) == false) return;
        saveVars.loadShort();
        fps = saveVars.loadInt();
        if (fps < 0 || fps > 3) fps = 0;
        speedTrace = saveVars.loadInt();
        if (speedTrace < 0 || speedTrace > 8) speedTrace = 4;
        volume = saveVars.loadInt();

        if (volume < 0 || volume > 10) volume = 6;
        flagSpec = saveVars.loadBool();
        saveVars.close();
    }

    void saveMessage()
    {
        Debug.Log("saveMessage" + messageTime);
        saveVars.openSaveLevel("message");
        saveVars.saveLong(keyGame);
        saveVars.saveULong(messageTime);
        saveVars.close();
    }
    void loadMessage()
    {
        Debug.Log("loadMessage");
        if (saveVars.openLoadLevel("message", keyGame) == false) return;
        messageTime = saveVars.loadULong(); Debug.Log("loadMessage " + messageTime);
        saveVars.close();
    }
    void saveAll()
    {
        try
        {

            saveVars.openSave();
            saveVars.saveLong(keyGame); saveVars.saveShort(verSave);
            saveVars.saveString(nic);
            saveVars.saveUInt(idClient);
            saveVars.saveByte(passClient, passClient.Length);
            saveVars.close();
        }
        catch (Exception e)
        {
            Debug.Log("Exception " + e);
            saveVars.close();
            saveVars.delete();
        }
    }
    void loadAll()
    {
        if (saveVars.openLoad(keyGame) == false)
        {
            Debug.Log("not load");
            return;
        }
        saveVars.loadShort();
        nic = saveVars.loadString();
        idClient = saveVars.loadUInt();
        passClient = saveVars.loadByte(passClient.Length);
        saveVars.close();
    }
    void saveStrings()
    {
        Text[] texts;
        Dropdown[] dropdowns;
        GameObject[] o = SceneManager.GetActiveScene().GetRootGameObjects();
        File.Delete(dir + "/strings.txt");
        string str;
        GameObject g;
        for (int i1 = 0; i1 < o.Length; i1++)
        {
            if (o[i1].activeSelf == true)
            {
                texts = o[i1].GetComponentsInChildren<Text>();
                for (int i2 = 0; i2 < texts.Length; i2++)
                {
                    if (texts[i2].text != String.Empty)
                    {
                        try
                        {
                            int.Parse(texts[i2].text);
                        }
                        catch (FormatException)
                        {
                            str = texts[i2].name;
                            g = texts[i2].gameObject;
                            while (true)
                            {
                                Transform parent = g.transform.parent;
                                if (parent != null)
                                {
                                    g = parent.gameObject;
                                    str = g.name + "/" + str;
                                }
                                else break;
                            }
                            File.AppendAllText(dir + "/strings.txt", "-----Text###\n" + str + "###\n" +
                                "--------------------Russian###\n###\n----------------------English###\n"
                                + texts[i2].text + "###\n------------------------Spanish###\n###\n" +
                                "--------------------------Portuguese###\n###\n");
                        }
                    }
                }
                dropdowns = o[i1].GetComponentsInChildren<Dropdown>();
                for (int i2 = 0; i2 < dropdowns.Length; i2++)
                {
                    for (int i3 = 0; i3 < dropdowns[i2].options.Count; i3++)
                    {
                        str = dropdowns[i2].options[i3].text;
                        if (str != String.Empty)
                        {
                            try
                            {
                                int t2 = int.Parse(str);
                            }
                            catch (FormatException)
                            {
                                str = dropdowns[i2].name;
                                g = dropdowns[i2].gameObject;
                                while (true)
                                {
                                    Transform ttt = g.transform.parent;
                                    if (ttt != null)
                                    {
                                        g = ttt.gameObject;
                                        str = g.name + "/" + str;
                                    }
                                    else break;
                                }
                                File.AppendAllText(dir + "/strings.txt", "-----Dropdown " + i3 + "###\n" + str + "###\n" +
                                    "--------------------Russian###\n###\n----------------------English###\n"
                                + dropdowns[i2].options[i3].text + "###\n------------------------Spanish###\n###\n" +
                                "--------------------------Portuguese###\n###\n");
                            }
                        }
                    }
                }
            }
        }
        for (int i1 = 0; i1 < nameArm.Length; i1++)
        {
            if (nameArm[i1] != null && nameArm[i1] != String.Empty)
            {
                File.AppendAllText(dir + "/strings.txt", "-----Vars###\nnameArm " + i1 + "###\n" +
                    "--------------------Russian###\n###\n----------------------English###\n"
                + nameArm[i1] + "###\n------------------------Spanish###\n###\n" +
                "--------------------------Portuguese###\n###\n");
            }
        }
        for (int i1 = 0; i1 < nameShield.Length; i1++)
        {
            if (nameShield[i1] != null && nameShield[i1] != String.Empty)
            {
                File.AppendAllText(dir + "/strings.txt", "-----Vars###\nnameShield " + i1 + "###\n" +
                    "--------------------Russian###\n###\n----------------------English###\n"
                + nameShield[i1] + "###\n------------------------Spanish###\n###\n" +
                "--------------------------Portuguese###\n###\n");
            }
        }
        for (int i1 = 0; i1 < nameHelicopter.Length; i1++)
        {
            if (nameHelicopter[i1] != null && nameHelicopter[i1] != String.Empty)
            {
                File.AppendAllText(dir + "/strings.txt", "-----Vars###\nnameHelicopter " + i1 + "###\n" +
                    "--------------------Russian###\n###\n----------------------English###\n"
                + nameHelicopter[i1] + "###\n------------------------Spanish###\n###\n" +
                "--------------------------Portuguese###\n###\n");
            }
        }
        for (int i1 = 0; i1 < nameTipBase.Length; i1++)
        {
            if (nameTipBase[i1] != null && nameTipBase[i1] != String.Empty)
            {
                File.AppendAllText(dir + "/strings.txt", "-----Vars###\nnameTipBase " + i1 + "###\n" +
                    "--------------------Russian###\n###\n----------------------English###\n"
                + nameTipBase[i1] + "###\n------------------------Spanish###\n###\n" +
                "--------------------------Portuguese###\n###\n");
            }
        }
        for (int i1 = 0; i1 < menuInfo1Names.Length; i1++)
        {
            if (menuInfo1Names[i1] != null && menuInfo1Names[i1] != String.Empty)
            {
                File.AppendAllText(dir + "/strings.txt", "-----Vars###\nmenuInfo1Names " + i1 + "###\n" +
                    "--------------------Russian###\n###\n----------------------English###\n"
                + menuInfo1Names[i1] + "###\n------------------------Spanish###\n###\n" +
                "--------------------------Portuguese###\n###\n");
            }
        }
        for (int i1 = 0; i1 < names.Length; i1++)
        {
            if (names[i1] != null && names[i1] != String.Empty)
            {
                File.AppendAllText(dir + "/strings.txt", "-----Vars###\nnames " + i1 + "###\n" +
                    "--------------------Russian###\n###\n----------------------English###\n"
                + names[i1] + "###\n------------------------Spanish###\n###\n" +
                "--------------------------Portuguese###\n###\n");
            }
        }
        for (int i1 = 0; i1 < familes.Length; i1++)
        {

            if (familes[i1] != null && familes[i1] != String.Empty)
            {
                File.AppendAllText(dir + "/strings.txt", "-----Vars###\nfamiles " + i1 + "###\n" +
                    "--------------------Russian###\n###\n----------------------English###\n"
                + familes[i1] + "###\n------------------------Spanish###\n###\n" +
                "--------------------------Portuguese###\n###\n");
            }
        }

        for (int i1 = 0; i1 < nameOblect.Length; i1++)
        {
            if (nameOblect[i1] != null && nameOblect[i1] != String.Empty)
            {
                File.AppendAllText(dir + "/strings.txt", "-----Vars###\nnameOblect " + i1 + "###\n" +
                    "--------------------Russian###\n###\n----------------------English###\n"
                + nameOblect[i1] + "###\n------------------------Spanish###\n###\n" +
                "--------------------------Portuguese###\n###\n");
            }
        }
        for (int i1 = 0; i1 < resultText.Length; i1++)
        {
            if (resultText[i1] != null && resultText[i1] != String.Empty)
            {
                File.AppendAllText(dir + "/strings.txt", "-----Vars###\nresultText " + i1 + "###\n" +
                    "--------------------Russian###\n###\n----------------------English###\n"
                + resultText[i1] + "###\n------------------------Spanish###\n###\n" +
                "--------------------------Portuguese###\n###\n");
            }
        }
        for (int i1 = 0; i1 < rankText.Length; i1++)
        {
            if (rankText[i1] != null && rankText[i1] != String.Empty)
            {
                File.AppendAllText(dir + "/strings.txt", "-----Vars###\nrankText " + i1 + "###\n" +
                    "--------------------Russian###\n###\n----------------------English###\n"
                + rankText[i1] + "###\n------------------------Spanish###\n###\n" +
                "--------------------------Portuguese###\n###\n");
            }
        }
        for (int i1 = 0; i1 < constString.Length; i1++)
        {
            if (constString[i1] != null && constString[i1] != String.Empty)
            {
                File.AppendAllText(dir + "/strings.txt", "-----Vars###\nconstString " + i1 + "###\n" +
                    "--------------------Russian###\n###\n----------------------English###\n"
                + constString[i1] + "###\n------------------------Spanish###\n###\n" +
                "--------------------------Portuguese###\n###\n");
            }
        }
        for (int i2 = 0; i2 < menuInfoData.Length; i2++)
            for (int i1 = 0; i1 < menuInfoData[i2].Length; i1++)
            {
                if (menuInfoData[i2][i1] != null && menuInfoData[i2][i1] != String.Empty)
                {
                    File.AppendAllText(dir + "/strings.txt", "-----Vars###\nmenuInfoData[" + i2 + "] " + i1 + "###\n" +
                        "--------------------Russian###\n###\n----------------------English###\n"
                    + menuInfoData[i2][i1] + "###\n------------------------Spanish###\n###\n" +
                    "--------------------------Portuguese###\n###\n");
                }
            }
    }
    void loadStrings()
    {
        Debug.Log("Application.systemLanguage " + Application.systemLanguage);
        int nomLang;
        if (Application.systemLanguage == SystemLanguage.Russian ||
            Application.systemLanguage == SystemLanguage.Ukrainian ||
            Application.systemLanguage == SystemLanguage.Belarusian ||
            Application.systemLanguage == SystemLanguage.Latvian ||
            Application.systemLanguage == SystemLanguage.Lithuanian ||
            Application.systemLanguage == SystemLanguage.Estonian)
        { nomLang = 0; lang = "ru"; }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        { nomLang = 2; lang = "es"; }
        else if (Application.systemLanguage == SystemLanguage.Portuguese)
        { nomLang = 3; lang = "pt"; }
        else
        { nomLang = 1; lang = "en"; }
        String[] CharData;
        TextAsset idData = Resources.Load("langs/strings") as TextAsset;
        if (idData != null)
        {
            CharData = idData.text.Split(new string[] { "###\n" }, StringSplitOptions.None);
            Debug.Log("load 'langs/strings' " + CharData.Length);
        }
        else { Debug.Log("not load 'langs/strings'"); return; }
        string[] e;
        int val;
        GameObject o;
        int i1;
        for (i1 = 0; i1 < CharData.Length; i1 += 10)
        {
            if (CharData[i1].Equals(String.Empty) == true)
            {
                Debug.Log("bad6 Vars[" + CharData[i1] + "] str " + i1 + "  strs[i1+1] " + CharData[i1 + 1]);
                break;
            }
            o = GameObject.Find(CharData[i1 + 1]);
            int nomLangText;
            if (CharData[i1 + 3 + 2 * nomLang].Equals(String.Empty) == true) nomLangText = 1;
            else nomLangText = nomLang;
            if (CharData[i1].Equals("-----Text") == true)
            {
                if (o != null) o.GetComponent<Text>().text = CharData[i1 + 3 + 2 * nomLangText];
            }
            else if (CharData[i1].Equals("-----Vars") == true)
            {
                e = CharData[i1 + 1].Split(' ');
                try
                {
                    val = int.Parse(e[1]);

                    if (e[0].Equals("nameArm") == true)
                    {
                        nameArm[val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else if (e[0].Equals("nameShield") == true)
                    {
                        nameShield[val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else if (e[0].Equals("nameHelicopter") == true)
                    {
                        nameHelicopter[val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else if (e[0].Equals("nameTipBase") == true)
                    {
                        nameTipBase[val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else if (e[0].Equals("menuInfo1Names") == true)
                    {
                        menuInfo1Names[val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else if (e[0].Equals("menuInfo2Battles") == true)
                    {
                        menuInfo2Battles[val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else if (e[0].Equals("names") == true)
                    {
                        names[val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else if (e[0].Equals("familes") == true)
                    {
                        familes[val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else if (e[0].Equals("nameOblect") == true)
                    {
                        nameOblect[val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else if (e[0].Equals("resultText") == true)
                    {
                        resultText[val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else if (e[0].Equals("rankText") == true)
                    {
                        rankText[val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else if (e[0].Equals("constString") == true)
                    {
                        constString[val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else if (e[0].Equals("menuInfoData[0]") == true)
                    {
                        menuInfoData[0][val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else if (e[0].Equals("menuInfoData[1]") == true)
                    {
                        menuInfoData[1][val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else if (e[0].Equals("menuInfoData[2]") == true)
                    {
                        menuInfoData[2][val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else if (e[0].Equals("menuInfoData[3]") == true)
                    {
                        menuInfoData[3][val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else if (e[0].Equals("menuInfoData[4]") == true)
                    {
                        menuInfoData[4][val] = CharData[i1 + 3 + 2 * nomLangText];
                    }
                    else Debug.Log("bad3 Vars[" + e[0] + "] str " + i1);
                }
                catch (FormatException)
                {
                    Debug.Log("bad1 Vars[" + e[1] + "] str " + i1);
                }
                catch (Exception f)
                {
                    Debug.Log("bad2 [" + CharData[i1 + 1] + "] str " + i1 + "\n   " + f);
                }
            }
            else
            {
                e = CharData[i1].Split(' ');
                try
                {
                    val = int.Parse(e[1]);
                    o.GetComponent<Dropdown>().options[val].text = CharData[i1 + 3 + 2 * nomLangText];
                }
                catch (FormatException)
                {
                    Debug.Log("bad4 Dropdown[" + e[1] + "] str " + i1);
                }
                catch (Exception)
                {
                    Debug.Log("bad5 [" + CharData[i1] + "] str " + i1);
                }

            }
        }
        Debug.Log("loadend " + i1);
    }
    public class Research
    {
        public uint ready;
        public byte count;
        public byte tip;
        public byte dCount;
    }
    public class Product
    {
        public uint ready;
        public byte count;
        public byte tip;
        public byte dCount;
    }
    public class Helicopters
    {
        public uint idBase;
        public UInt16[] tip;
        public Helicopters()
        {
            tip = new ushort[3];
        }
    }
    public class Building
    {
        public UInt32 ready;
        public Int16 posX;
        public Int16 posZ;
        public Byte posRY;
        public Byte tip;
        public GameObject GO;
        public GameObject obstacleAll;
        public GameObject obstacleTank;
        public GameObject doorL, doorR;
        public Byte cs;
    }
    public class Building2
    {
        public Int16 posX;
        public Int16 posZ;
        public Byte tip;
        public GameObject GO;
        public GameObject obstacleAll;
        public GameObject obstacleTank;
    }
    public class Store
    {
        public UInt16 arm;
        public UInt16 count;
    }
    public class Ground
    {
        public Int16 posX;
        public Int16 posZ;
        public Int16 ry;
        public UInt16 arm;
    }
    public class Smoke
    {
        public Int16 posX;
        public Int16 posZ;
        public Byte time;
        public GameObject GO;
        public Smoke()
        {
            time = 0;
        }
    }
    public class Base
    {
        public uint idBase;
        public byte tip;
        public string name;
        public Byte countSoldiers;
        public byte countScientists;
        public Byte countTechnicians;
        public byte countBuildings;
        public Building[] buildings;
        public ushort countBuildings2;
        public Building2[] buildings2;
        public byte countLivings;
        public byte countDinings;
        public byte countHospitals;
        public byte countShowers;
        public byte countLaboratories;
        public byte countStores;
        public byte countWorks;
        public byte countHelipads;
        public Byte countStore;
        public Store[] store;
        public Byte countResearch;
        public Research[] research;
        public byte countProduct;
        public Product[] product;
        public uint fHidden;
        public Base()
        {
            buildings = new Building[97];
            buildings2 = new Building2[400];
            store = new Store[64];
            research = new Research[4];
            product = new Product[4];
            for (int i1 = 0; i1 < 97; i1++) buildings[i1] = new Building();
            for (int i1 = 0; i1 < 400; i1++) buildings2[i1] = new Building2();
            for (int i1 = 0; i1 < 64; i1++) store[i1] = new Store();
            for (int i1 = 0; i1 < 4; i1++) research[i1] = new Research();
            for (int i1 = 0; i1 < 4; i1++) product[i1] = new Product();
            fNotReady = false;
        }
        public bool fNotReady;
}
    public class Soldier
    {
        public GameObject[] GOArm = new GameObject[8];
        public GameObject[] GOArmX = new GameObject[8];
        public GameObject GO;
        public NavMeshAgent nMAgent;
        public NavMeshObstacle nMObstacle;
        public Animator animator;
        public UInt16 idSoldier;
        public uint idBase;
        public UInt32 idBaseAlien;
        public UInt32 ready;
        public Int16 posX;
        public Int16 posZ;
        public Int16 posRY;
        public byte nomerHelicopter;
        public Byte timeMax;
        public Byte time;
        public Byte energyMax;
        public Byte energy;
        public Byte healthMax;
        public Byte health;
        public Byte shield;
        public UInt16[] arm;
        public bool fMove;
        public float timeFlash;
        public GameObject groundFlash;
        public Soldier()
        {
            arm = new ushort[12];
            fMove = false;
        }
    }
    public class Bullet
    {
        public GameObject GO;
        public int ricochet, step;
        public float dx, dz;
        public Vector3 posEnd;
        public int tipRicochet;
        public Vector3 nextNapr;
        public float firstNapr;
        public Vector3 lastRicochet;
        public byte arm;
        public Bullet(GameObject proBullet, byte arm1, Vector3 pos1, float u1)
        {
            GO = Instantiate(proBullet, Vector3.zero, Quaternion.identity);
            GO.transform.position = new Vector3((float)Math.Round(pos1.x * 100) / 100, (float)Math.Round(pos1.y * 100) / 100, (float)Math.Round(pos1.z * 100) / 100);
            GO.SetActive(true);
            ricochet = -1;
            tipRicochet = 0;
            u1 = (float)(Math.Round(u1 * 100) / 100);
            firstNapr=u1;
            nextNapr = new Vector3((float)Math.Sin(u1 / radDeg), 0, (float)Math.Cos(u1 / radDeg));
            arm = arm1;
        }
        public Bullet()
        {
            tipRicochet = 0;
        }
    }
    public class TreeX
    {
        public GameObject GO;
        public float timeFlash;
        public GameObject groundFlash;
    }
    public class Arrow
    {
        public GameObject GO;
        public int step, target;
    }
    public class SearchBase
    {
        public uint id;
        public Byte tip;
        public String name;
    }
}
namespace Assets.SimpleAndroidNotifications
{
    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound = true;
        public bool Vibrate = true;
        public bool Light = true;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
    }
}
