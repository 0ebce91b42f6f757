/*
 * Small shared services. TimeManager stops and restarts game time through Time.timeScale and
 * reports Unix time. AudioManager plays a clip from Resources/Audio by name. LTLocalization reads
 * text for the current language from a JSON table that it loads on first use. ZendaRaData holds
 * sprite sets loaded by folder and keyed by sprite name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace ZendaRa
{
    public class TimeManager : Singleton<TimeManager>
    {
        /// <summary>
        /// Pause(false) and UnPause(false) change nothing, so callers can pass a flag that says
        /// whether this screen stops time.
        /// </summary>
        public void Pause(bool stopTime)
        {
            if (stopTime)
            {
                Time.timeScale = 0;
            }
        }

        public void UnPause(bool runTime)
        {
            if (runTime)
            {
                Time.timeScale = 1;
            }
        }

        /// <summary>
        /// 当前 Unix 时间（秒）
        /// </summary>
        public int TimeStamp => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public class AudioManager : Singleton<AudioManager>
    {
        public void PlayTone(string name)
        {
            AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audio/" + name), Vector3.zero);
        }
    }

    public enum LanguageType
    {
        CN,
        EN
    }

    /// <summary>
    /// 多语言文本，来自 Resources/Localization.json
    /// </summary>
    public static class LTLocalization
    {
        /// <summary>
        /// Set once when the class is first used: a Chinese system language gives CN, and every
        /// other language gives EN. The field is public, so it can be reassigned later.
        /// </summary>
        public static LanguageType LanguageType =
            Application.systemLanguage == SystemLanguage.Chinese ? LanguageType.CN : LanguageType.EN;

        private static Dictionary<string, Dictionary<string, string>> texts;

        public static string GetText(string key)
        {
            // The table is parsed on the first call only. Its shape is key → language name → text,
            // e.g. texts["x"]["EN"] for key "x" in English.
            texts ??= JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(Resources.Load<TextAsset>("Localization").text);
            // An unknown key, or a key with no entry for the current language, throws
            // KeyNotFoundException.
            return texts[key][LanguageType.ToString()];
        }
    }

    public class ZendaRaData : Singleton<ZendaRaData>
    {
        public SpriteCollectionConfig spriteCollectionConfig = new SpriteCollectionConfig();
    }

    /// <summary>
    /// 图集：集合名 → 图片名 → Sprite，来自 Resources/UI/集合名
    /// </summary>
    public class SpriteCollectionConfig
    {
        /// <summary>
        /// Sprites are keyed by their name, so two sprites with the same name in UI/btnSpriteArray
        /// make ToDictionary throw.
        /// </summary>
        public Dictionary<string, Dictionary<string, Sprite>> uiSpriteCollectionDictionary = new Dictionary<string, Dictionary<string, Sprite>>
        {
            ["btnSpriteArray"] = Resources.LoadAll<Sprite>("UI/btnSpriteArray").ToDictionary(sprite => sprite.name)
        };
    }
}
