/*
 * Keeps client settings and player data in one static instance, stored as a single JSON string
 * under one PlayerPrefs key. Load replaces that instance and points K_PlayerData.instance at its
 * playerData, so both share one object; each setter changes a field and then saves everything.
 */
using UnityEngine;

public class K_ClientData  {

    public K_PlayerData playerData = new K_PlayerData();       // 玩家資料
    public bool isBuyNoAdmob;

    public bool isTeach = false;

    public Language language;

    public static K_ClientData instance = new K_ClientData(); // 單一使用(singleton)

    // 儲存
    public void Save()
    {
        PlayerPrefs.SetString("ClientData",JsonUtility.ToJson(K_ClientData.instance));
    }
    // 讀取
    public void Load()
    {
        // 取得 instance
        K_ClientData.instance = JsonUtility.FromJson<K_ClientData>(PlayerPrefs.GetString("ClientData"));

        // If FromJson yields null, a default instance is used instead, so callers never see null.
        if (K_ClientData.instance == null)
        {
            K_ClientData.instance = new K_ClientData();
        }

        K_PlayerData.instance = K_ClientData.instance.playerData;
    }

    // 儲存遊戲資料
    public void SavePlayerData()
    {
        this.playerData= K_PlayerData.instance;
        this.Save();
    }

    // 初始playerData 故所有資料都會是預設值
    public void InitialPlayerData()
    {
        this.playerData = new K_PlayerData();
        K_PlayerData.instance = this.playerData;
        this.Save();
    }

    public void SetBuyNoAdmob()
    {
        this.isBuyNoAdmob = true;
        this.Save();
    }

    public void SetTeach(bool value)
    {
        // Only a change to true sticks: once isTeach is true, later calls neither change nor save
        // it.
        if (!this.isTeach)
        {
            this.isTeach = value;
            this.Save();
        }
    }

    public void SetLanguage(Language value)
    {
        this.language = value;
        this.Save();
    }
}

public enum Language
{
    Chinese,
    English,
}
