/*
 * Holds one saved maze run in memory and in a file chosen by the player's user id. Every property
 * setter also records its value in resultJson, and Save marks the doc not empty and writes
 * resultJson under a root key. Load reads the file back through the same setters, so a loaded doc
 * can be saved again unchanged; Empty overwrites the file with a root that holds only the empty
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using MiniJson;

/// <summary>
/// 迷宫存档类
/// </summary>
public class MazeDoc
{

    /// <summary>
    /// Key names shared by Save's output and Load's input; CURPOSZ is read on load, but no setter
    /// writes it.
    /// </summary>
    private const string CURTIME = "curTime";
    private const string CURPOSX = "curPosx";
    private const string CURPOSY = "curPosy";
    private const string CURPOSZ = "curPosz";
    private const string CURMAZEID = "curMazeID";
    private const string CURSAILORID = "curSailorID";
    private const string CURTREASUREIDS = "treasureIds";
    private const string CURTREASUREPOS = "curTreasurePos";
    private const string ISEMPTY = "isEmpty";
    private const string CURFORWARDX = "curForwardx";
    private const string CURFORWARDY = "curForwardy";
    private const string CURFORWARDZ = "curForwardz";
    private const string CURCOIN = "curCoin";
    private const string CUREXP = "curExp";
    private const string CURMAT = "curMat";

    private int curTime = 0;
    private int curMazeID = 0;
    private long curSailorID = 0;
    private int curCoin = 0;
    private int curExp = 0;
    private int curMat = 0;

    /// <summary>
    /// Collects the values passed to the setters; this is the object Save writes.
    /// </summary>
    private JsonValue resultJson = new JsonValue();

    //是否为空存档
    private int isEmpty = 1;
    //当前位置记录
    private Vector2 curPos = Vector2.zero;
    /// <summary>
    /// Stored as a full vector, with x, y and z each written under its own key.
    /// </summary>
    private Vector3 curForward = Vector3.zero;
    //当前珍宝字符串
    private List<string> treasureIds = new List<string>();
    /// <summary>
    /// Grid positions, written as objects with x and y fields.
    /// </summary>
    private List<MazeInt2> treasurePoses = new List<MazeInt2>();

    /// <summary>
    /// 是否为空存档
    /// </summary>
    public int IsEmpty
    {
        get
        {
            return isEmpty;
        }

        // 1 means there is no saved run and 0 means one is stored; Save sets 0, and Load sets 1
        // when there is no file or no root.
        set
        {
            isEmpty = value;
            resultJson.Add(ISEMPTY, isEmpty);
        }
    }

    public int CurTime
    {
        get
        {
            return curTime;
        }

        set
        {
            curTime = value;
            resultJson.Add(CURTIME, curTime);
        }
    }

    public Vector2 CurPos
    {
        get
        {
            return curPos;
        }

        set
        {
            curPos = value;
            // The floats are stored as doubles, and only x and y are written.
            resultJson.Add(CURPOSX, (double)curPos.x);
            resultJson.Add(CURPOSY, (double)curPos.y);
        }
    }

    public Vector3 CurForward
    {
        get
        {
            return curForward;
        }

        set
        {
            curForward = value;
            resultJson.Add(CURFORWARDX, (double)curForward.x);
            resultJson.Add(CURFORWARDY, (double)curForward.y);
            resultJson.Add(CURFORWARDZ, (double)curForward.z);
        }
    }

    public int CurMazeID
    {
        get
        {
            return curMazeID;
        }

        set
        {
            curMazeID = value;
            resultJson.Add(CURMAZEID, curMazeID);
        }
    }

    public long CurSailorID
    {
        get
        {
            return curSailorID;
        }

        set
        {
            curSailorID = value;
            resultJson.Add(CURSAILORID, curSailorID);
        }
    }

    public List<string> TreasureIds
    {
        get
        {
            return treasureIds;
        }

        set
        {
            treasureIds = value;
            // The list is turned into a fresh JSON array at each assignment, so later changes to
            // the same list object reach resultJson only when it is assigned again.
            JsonValue json = JsonValue.Array();
            foreach (string s in treasureIds)
            {
                json.Add(s);
            }

            resultJson.Add(CURTREASUREIDS, json);
        }
    }
    public List<MazeInt2> TreasurePoses
    {
        get
        {
            return treasurePoses;
        }

        set
        {
            treasurePoses = value;
            JsonValue json = JsonValue.Array();
            foreach (MazeInt2 s in treasurePoses)
            {
                JsonValue pos = new JsonValue();
                pos.Add("x", s.x);
                pos.Add("y", s.y);
                json.Add(pos);
            }

            resultJson.Add(CURTREASUREPOS, json);
        }
    }

    public int CurCoin
    {
        get
        {
            return curCoin;
        }

        set
        {
            curCoin = value;
            resultJson.Add(CURCOIN, curCoin);
        }
    }

    public int CurExp
    {
        get
        {
            return curExp;
        }

        set
        {
            curExp = value;
            resultJson.Add(CUREXP, curExp);
        }
    }

    public int CurMat
    {
        get
        {
            return curMat;
        }

        set
        {
            curMat = value;
            resultJson.Add(CURMAT, curMat);
        }
    }
    /// <summary>
    /// 加载存档
    /// </summary>
    public void Load()
    {
        // With no file, the doc is marked empty and the other fields keep their current values.
        var json = HTUtility.ReadJsonFromFile(GlobalConfig.GetMazeLogPath(PlayerInfo.GetInstance().GetUserId()));
        if (json == null)
        {
            Debug.Log("读档失败，文件不存在");
            IsEmpty = 1;
            return;
        }
        json = json.Get("root");
        if (json.IsNull())
        {
            IsEmpty = 1;
            return;
        }
        CurTime = json.Get(CURTIME).GetInt();
        float x = json.Get(CURPOSX).GetFloat();
        float y = json.Get(CURPOSY).GetFloat();
        float z = json.Get(CURPOSZ).GetFloat();
        // The Vector3 converts implicitly to Vector2, so the z value read here is dropped.
        CurPos = new Vector3(x, y, z);

        x = json.Get(CURFORWARDX).GetFloat();
        y = json.Get(CURFORWARDY).GetFloat();
        z = json.Get(CURFORWARDZ).GetFloat();
        CurForward = new Vector3(x, y, z);

        CurMazeID = json.Get(CURMAZEID).GetInt();
        CurSailorID = json.Get(CURSAILORID).GetLong();
        // IsEmpty comes from the file, so a file written by Empty loads as empty.
        IsEmpty = json.Get(ISEMPTY).GetInt();
        CurCoin = json.Get(CURCOIN).GetInt();
        CurExp = json.Get(CUREXP).GetInt();
        CurMat = json.Get(CURMAT).GetInt();

        List<string> nowTreasureids = new List<string>();
        JsonValue treasures = json.Get(CURTREASUREIDS);
        for (int i = 0; i < treasures.GetLength(); i++)
        {
            nowTreasureids.Add(treasures.Get(i).GetString());
        }
        // Assigning through the setters rebuilds the JSON arrays, so a later Save writes them
        // again.
        TreasureIds = nowTreasureids;

        List<MazeInt2> noUsedPos = new List<MazeInt2>();
        treasures = json.Get(CURTREASUREPOS);
        int posx = 0;
        int posy = 0;
        for (int i = 0; i < treasures.GetLength(); i++)
        {
            posx = treasures.Get(i).Get("x").GetInt();
            posy = treasures.Get(i).Get("y").GetInt();
            MazeInt2 mazeInt2 = new MazeInt2(posx, posy);
            noUsedPos.Add(mazeInt2);
        }
        TreasurePoses = noUsedPos;
    }

    /// <summary>
    /// 保存存档
    /// </summary>
    public void Save()
    {
        // Setting IsEmpty first puts the not-empty flag into resultJson before it is written.
        IsEmpty = 0;
        JsonValue json = new JsonValue();
        json.Add("root", resultJson);
        HTUtility.WriteJsonToFile(json, GlobalConfig.GetMazeLogPath(PlayerInfo.GetInstance().GetUserId()));
    }

    /// <summary>
    /// 清空存档
    /// </summary>
    public void Empty()
    {
        // Builds a new object instead of using resultJson, so the in-memory fields and resultJson
        // keep their values.
        JsonValue json = new JsonValue();
        JsonValue result = new JsonValue();
        result.Add(ISEMPTY, 1);
        json.Add("root", result);
        HTUtility.WriteJsonToFile(json, GlobalConfig.GetMazeLogPath(PlayerInfo.GetInstance().GetUserId()));
    }

    public string GetCheckInfo()
    {
        StringBuilder sb = new StringBuilder();
        return sb.ToString();
    }
}
