/*
 * Joins the id of each entry in the JSON "data" array into one comma-separated string; e.g. ids a,
 * b, c give "a,b,c" and an empty array gives an empty string.
 */
using UnityEngine;
using MiniJson;
public class FBUtility {
    /// <summary>
    /// Parses the multi players.
    /// </summary>
    /// <returns>返回字符串 </returns>
    /// <param name="json">Json.</param>
   public static string ParseMultiPlayers(JsonValue json)
    {
        JsonValue data = json.Get("data");

        string share = string.Empty;
        for (int i = 0; i < data.GetLength(); ++i)
        {
            var player = data.Get(i);

            string id = player.Get("id").GetString();

            share += i == 0 ? string.Empty : ",";
            share += id;

        }
        Debug.Log("result is "+share);
        return share;
    }
}
