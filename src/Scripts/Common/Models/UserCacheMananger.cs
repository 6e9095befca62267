/*
 * Holds per-model save data in two layers: live objects keyed by model name plus an optional sub
 * name, and their serialized strings, which are what save slots contain. Each of the Max slots
 * lives in PlayerPrefs as a JSON FileVo summary under its index and a JSON dictionary of all model
 * strings under the summary's AssignFile key. Init reads the summaries, LoadGame or
 * LoadGameFromBytes fills the string store, and models then read from it with GetCacheStore. When
 * saving, models call SaveCache before SaveFile persists the string store. Settings are kept
 * separately under SettingKey and are unaffected by slots.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class UserCacheMananger : Singleton<UserCacheMananger>
{
    /// <summary>
    /// Also prefixes each slot's data key, which is PrefixStr followed by the slot index.
    /// </summary>
    public const string PrefixStr = "DDHGame_";
    public const string SettingKey = PrefixStr + "Setting";
    /// <summary>
    /// Slot count; slot 0 is the auto-save slot, which only automatic saves may overwrite.
    /// </summary>
    const int Max = 4;

    /// <summary>
    /// Serialized form of each cached model, keyed like m_CacheStore; this whole dictionary is the
    /// content of a save.
    /// </summary>
    private Dictionary<string, string> m_CacheStrStore = new Dictionary<string, string>();
    /// <summary>
    /// Objects passed to SaveCache. GetCacheStore returns these first, so within a session a model
    /// gets back the stored object rather than a new deserialization.
    /// </summary>
    private Dictionary<string, object> m_CacheStore = new Dictionary<string, object>();
    /// <summary>
    /// Slot summaries by index; an entry is null where the slot is empty.
    /// </summary>
    private FileVo[] m_Files = new FileVo[Max];

    private SettingVo m_SettingVo;

    /// <summary>
    /// Reads only the summaries; slot contents load later through LoadGame, and slots without a key
    /// stay null.
    /// </summary>
    public void Init()
    {
        for (var i = 0; i < Max; i++)
        {
            var key = i.ToString();
            if (PlayerPrefs.HasKey(key))
            {
                var fileStr = PlayerPrefs.GetString(key);
                var fileVo = JsonConvert.DeserializeObject<FileVo>(fileStr);
                m_Files[i] = fileVo;
            }
        }

    }

    /// <summary>
    /// Replaces the whole string store with the slot's dictionary; when the data key is missing,
    /// the current store is left as it was.
    /// </summary>
    void InitFiles(FileVo fileVo)
    {
        if (fileVo != null && PlayerPrefs.HasKey(fileVo.AssignFile))
        {
            var cacheStrStoreStr = PlayerPrefs.GetString(fileVo.AssignFile);
            m_CacheStrStore = JsonConvert.DeserializeObject<Dictionary<string, string>>(cacheStrStoreStr);
        }
    }

    /// <summary>
    /// Reads PlayerPrefs directly, so the result does not depend on Init having run.
    /// </summary>
    public bool HasAnyFile()
    {
        for (var i = 0; i < Max; i++)
        {
            var key = i.ToString();
            if (PlayerPrefs.HasKey(key))
            {
                return true;
            }
        }

        return false;
    }

    public FileVo GetFileVo(int index)
    {
        if (index >= 0 && index < m_Files.Length)
        {
            return m_Files[index];
        }

        return null;
    }

    /// <summary>
    /// Precondition: index must be in 0..Max-1, or the array access throws. An empty slot leaves
    /// the current store unchanged.
    /// </summary>
    public void LoadGame(int index)
    {
        var file = m_Files[index];
        if (file != null)
        {
            InitFiles(file);
        }
    }

    /// <summary>
    /// Same replacement as loading a slot, but from a string such as one returned by GetFileBytes.
    /// </summary>
    public void LoadGameFromBytes(string dataStr)
    {
        m_CacheStrStore = JsonConvert.DeserializeObject<Dictionary<string, string>>(dataStr);
    }

    /// <summary>
    /// Contains only what models have already passed to SaveCache.
    /// </summary>
    public string GetFileBytes()
    {
        return JsonConvert.SerializeObject(m_CacheStrStore);
    }

    /// <summary>
    /// Writes the string store as it is, so models must call SaveCache first; AutoSave in UserModel
    /// does this through SaveModelCacheData.
    /// </summary>
    public void SaveFile(int index, bool isAuto = false)
    {
        if (index < 0)
        {
            return;
        }

        // Slot 0 is reserved for automatic saves, so a manual save there is logged and ignored.
        if (index == 0 && !isAuto)
        {
            LogMgr.Instance.Log("自动存档位不可覆盖。");
            return;
        }

        if (index >= 0 && index < Max)
        {
            var file = m_Files[index];
            if (file != null)
            {
                PlayerPrefs.DeleteKey(file.AssignFile);
                PlayerPrefs.DeleteKey(file.Index.ToString());
            }

            // The summary copies name, in-game date, local save time, gold, research and resident
            // counts from the other models at the moment of saving.
            var fileVo = new FileVo();
            fileVo.Index = index;
            fileVo.Name = Model<UserModel, UserModelEventType>.Instance.UserName;
            fileVo.GameDate = Model<UserModel, UserModelEventType>.Instance.GetDate();
            fileVo.SaveDate = GetNowDate();
            fileVo.Gold = Model<WalletModel, WalletModelEvent>.Instance.Gold;
            fileVo.Research = Model<WalletModel, WalletModelEvent>.Instance.Research;
            fileVo.Resident = Model<RiskerModel, RiskerModelEvent>.Instance.ResidentAmount;
            fileVo.ResidentMax = Model<RiskerModel, RiskerModelEvent>.Instance.ResidentMax;
            fileVo.AssignFile = PrefixStr + fileVo.Index;

            var fileVoStr = JsonConvert.SerializeObject(fileVo);
            var cacheStrStoreStr = JsonConvert.SerializeObject(m_CacheStrStore);

            PlayerPrefs.SetString(fileVo.AssignFile, cacheStrStoreStr);
            PlayerPrefs.SetString(fileVo.Index.ToString(), fileVoStr);
            // Flushes PlayerPrefs to disk immediately instead of leaving it to Unity.
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Loaded once, then kept in memory. A missing key gives defaults: music and sound on and empty
    /// records. Changes made to the returned object persist only through SaveSetting.
    /// </summary>
    public SettingVo GetSetting()
    {
        if (m_SettingVo == null)
        {
            if (PlayerPrefs.HasKey(SettingKey))
            {
                var byteStr = PlayerPrefs.GetString(SettingKey);
                m_SettingVo = (SettingVo)Singleton<StreamManager>.Instance.GetVoFromByteStr(byteStr);
            }
            else
            {
                m_SettingVo = new SettingVo();
            }
        }


        return m_SettingVo;
    }

    /// <summary>
    /// Does not call PlayerPrefs.Save, so the write reaches disk when Unity next flushes
    /// PlayerPrefs, for example through a later SaveFile.
    /// </summary>
    public void SaveSetting()
    {
        var byteStr = Singleton<StreamManager>.Instance.GetByteStr(m_SettingVo);
        PlayerPrefs.SetString(SettingKey, byteStr);
    }

    /// <summary>
    /// 该难度的最高结算记录
    /// </summary>
    public UserRecordVo GetUserRecordVo(GameModeType type)
    {
        UserRecordVo vo;
        // vo stays null when this mode has no record.
        GetSetting().UserRecords.TryGetValue(type, out vo);
        return vo;
    }

    /// <summary>
    /// Fields are not zero-padded, so seven minutes past nine is written "9:7".
    /// </summary>
    string GetNowDate()
    {
        var now = DateTime.Now;
        return now.Year + "/" + now.Month + "/" + now.Day + "  " + now.Hour + ":" + now.Minute;
    }

    /// <summary>
    /// The key is the model name alone, or name + "_" + sub name. A string entry is deserialized on
    /// every call and not stored back in m_CacheStore. A failed deserialization is logged and
    /// rethrown, and a missing key returns default.
    /// </summary>
    public T GetCacheStore<T>(string modelName, string subName = null)
    {
        var cacheKey = modelName + (string.IsNullOrEmpty(subName) ? "" : "_" + subName);

        if (m_CacheStore.ContainsKey(cacheKey))
        {
            return (T)m_CacheStore[cacheKey];
        }

        try
        {
            if (m_CacheStrStore.ContainsKey(cacheKey))
            {
                var byteStr = m_CacheStrStore[cacheKey];
                return (T)Singleton<StreamManager>.Instance.GetVoFromByteStr(byteStr);
            }
        }
        catch (Exception e)
        {
            LogMgr.Instance.LogError("读取数据出错，存档已复制到剪贴板");
            LogMgr.Instance.LogError(e);
            throw;
        }


        return default;
    }

    /// <summary>
    /// Updates both layers. The string layer is what SaveFile writes, so data passed here without a
    /// following SaveFile is not stored in PlayerPrefs.
    /// </summary>
    public void SaveCache(string modelName, string subName, object data)
    {
        var cacheKey = modelName + (string.IsNullOrEmpty(subName) ? "" : "_" + subName);
        if (!m_CacheStore.ContainsKey(cacheKey))
        {
            m_CacheStore.Add(cacheKey, data);
        }
        else
        {
            m_CacheStore[cacheKey] = data;
        }

        // Add存储中间物
        var byteStr = Singleton<StreamManager>.Instance.GetByteStr(data);
        if (!m_CacheStrStore.ContainsKey(cacheKey))
        {
            m_CacheStrStore.Add(cacheKey, byteStr);
        }
        else
        {
            m_CacheStrStore[cacheKey] = byteStr;
        }
    }


    /// <summary>
    /// Clears memory only; PlayerPrefs slots and settings remain, and Init must run again to refill
    /// the slot summaries.
    /// </summary>
    public void ClearCache()
    {
        for (var i = 0; i < Max; i++)
        {
            m_Files[i] = null;
        }

        m_CacheStore.Clear();
        m_CacheStrStore.Clear();
        m_SettingVo = null;
    }
}
