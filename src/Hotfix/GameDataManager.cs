/*
 * Loads and saves the static UserData account and password as a two-key JSON object in a file
 * named after the given name under persistentDataPath. GetUserData leaves UserData unchanged when
 * no such file exists.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace Hotfix
{
    /// <summary>
    /// 存档：账号与密码保存在 persistentDataPath/name.json
    /// </summary>
    public class GameDataManager
    {
        public void GetUserData(string name)
        {
            string path = Path.Combine(Application.persistentDataPath, name + ".json");
            if (File.Exists(path))
            {
                var data = JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(path));
                // A file lacking either key makes the dictionary indexer throw
                // KeyNotFoundException, and in that case neither field is changed.
                UserData.account = data["account"];
                UserData.password = data["password"];
            }
        }

        public void SaveUserData(string name)
        {
            // CreateDirectory does nothing when the folder already exists, so the first save does
            // not fail for a missing folder.
            Directory.CreateDirectory(Application.persistentDataPath);
            var data = new Dictionary<string, string> { { "account", UserData.account }, { "password", UserData.password } };
            File.WriteAllText(Path.Combine(Application.persistentDataPath, name + ".json"), JsonMapper.ToJson(data));
        }
    }
}
