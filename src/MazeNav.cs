/*
 * Finds paths across the current maze grid in two ways. FindPath runs a depth-first search from a
 * grid position to any End cell and marks the route with small cubes in the scene. AStarPathFind
 * runs an A* search toward the config's EndPos and returns the route as ANode objects linked from
 * start to end. Both load Column, Row and Datas from the config returned by CurConfig.Clone() into
 * shared fields. The private IsWalkable and IsEnd overloads read those fields, so the helpers are
 * only meaningful after a search has set them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MazeNav : MonoBehaviour {


    private static MazeNav instance = null;
    public static MazeNav Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Search node for FindPath; pre points one step back toward the start.
    /// </summary>
    private class NavNode
    {
        public Vector2 pos;
        public NavNode pre;
        public NavNode(Vector2 pos, NavNode pre)
        {
            this.pos = pos;
            this.pre = pre;
        }
    }

    /// <summary>
    /// A* node. During the search pre points toward the start, and next is filled in only for the
    /// final route. F is G (cost so far) plus H (estimate to the end), recomputed by CalcF after
    /// either one changes.
    /// </summary>
    public class ANode
    {
        public Int2 pos;

        public ANode pre;
        public ANode next;

        public ANode start;
        public ANode end;

        public ANode(Int2 pos, ANode pre)
        {
            this.pos = pos;
            this.pre = pre;
        }
        public ANode(Int2 pos)
        {
            this.pos = pos;
        }

        public void CalcF()
        {
            F = G + H;
        }

        public int F
        {
            get;
            set;
        }

        public int G
        {
            get;
            set;
        }

        public int H
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Grid coordinate with value equality. == and != compare x and y, so the open and closed list
    /// lookups match different instances at the same cell.
    /// </summary>
    public class Int2
    {
        public int x;
        public int y;
        public Int2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// 重写Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            Int2 rhs = (Int2)obj;
            return (x == rhs.x && y == rhs.y);
        }

        /// <summary>
        /// 重写GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(Int2 lhs, Int2 rhs)
            {
                return (lhs.x == rhs.x && lhs.y == rhs.y);
        }

        public static bool operator !=(Int2 lhs, Int2 rhs)
            {
                return (lhs.x != rhs.x || lhs.y != rhs.y);
        }

        /// <summary>
        /// Returns a new instance, so adding a direction leaves both operands unchanged.
        /// </summary>
        public static Int2 operator +(Int2 lhs, Int2 rhs)
        {
            return new Int2(lhs.x + rhs.x, lhs.y + rhs.y);
        }
    }



    private int col;
    private int row;
    private int[,] datas;

    /// <summary>
    /// Unit steps in grid terms, with x the row and y the column: previous row, next column, next
    /// row, previous column.
    /// </summary>
    Vector2[] dirs = new Vector2[4];

    public List<GameObject> wayPoints = new List<GameObject>();


    void Awake()
    {
        instance = this;
        dirs[0] = new Vector2(-1, 0);
        dirs[1] = new Vector2(0, 1);
        dirs[2] = new Vector2(1, 0);
        dirs[3] = new Vector2(0, -1);
    }

    public void ClearWayPoint()
    {
        if (wayPoints.Count >= 0)
        {
            foreach (var item in wayPoints)
            {
                Destroy(item);
            }
            wayPoints.Clear();
        }
    }

    /// <summary>
    /// 给出一个坐标，寻路生成路径
    /// </summary>
    /// <param name="curPos"></param>
    public void FindPath(Vector2 curPos)
    {
        // Visited cells are written as Took into mazeConfig.Datas, which the neighbour test below
        // reads.
        MazeConfig mazeConfig = MazeManager.Instance.CurConfig.Clone();
        if (mazeConfig == null)
        {
            return;
        }

        col = mazeConfig.Column;
        row = mazeConfig.Row;
        datas = mazeConfig.Datas;


        // The stack makes this search depth-first: the last neighbour pushed is expanded next. The
        // route found leads to an exit but need not be the shortest.
        Stack<NavNode> nodes = new Stack<NavNode>();
        NavNode cur = new NavNode(curPos, null);
        NavNode end = null;

        nodes.Push(cur); 

        Debug.Log("start time  === " + Time.realtimeSinceStartup);
        while (nodes.Count != 0)
        {
            cur = nodes.Pop(); 
            // The search ends at the first End cell popped, and that node's pre links lead back to
            // the start.
            if (IsEnd(cur.pos))
            {
                Debug.Log("出口");
                end = cur;
                nodes.Clear();
                break;
            }
            if (IsWalkable(cur.pos))
            {
                for (int i = 0; i < 4; i++)
                {
                    Vector2 pos = cur.pos + dirs[i]; 

                    int x = Mathf.RoundToInt(pos.x);
                    int y = Mathf.RoundToInt(pos.y);
                    // x is bounded by row and y by column, matching the [row, column] layout of
                    // Datas.
                    if (x < 0 || y < 0 || x >= row || y >= col)
                    {
                        continue;
                    }
                    if (mazeConfig.Datas[x, y] == (int)CellPasss.Took)
                    {
                        continue;
                    }
                    if (!IsWalkable(pos))
                    {
                        continue;
                    }
                    nodes.Push(new NavNode(pos, cur)); 
                } 
            }
            // Marking cells as visited keeps them from being pushed again by later neighbours.
            mazeConfig.Datas[Mathf.RoundToInt(cur.pos.x), Mathf.RoundToInt(cur.pos.y)] = (int)CellPasss.Took;
        }
        Debug.Log("end time  === " + Time.realtimeSinceStartup);
        ClearWayPoint();

        // Walks the pre links back from the exit. The start cell itself gets no marker, and no
        // exit gives no markers.
        while (end != null && end.pre != null)
        {
            // Grid to world uses the builder's layout: column times SIZE on x and minus row times
            // SIZE on z, at height 0.15. Example: node (2,1) with SIZE 3 gives (3, 0.15, -6).
            Vector3 worldPostion = new Vector3(end.pos.y * MazeMapBuilder.SIZE, 0.15f, -end.pos.x * MazeMapBuilder.SIZE);
            GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            go.transform.position = worldPostion;
            wayPoints.Add(go);

            end = end.pre;
        }
    }





    public ANode AStarPathFind(Vector2 curPos)
    {
        MazeConfig mazeConfig = MazeManager.Instance.CurConfig.Clone();
        if (mazeConfig == null)
        {
            return null;
        }

        col = mazeConfig.Column;
        row = mazeConfig.Row;
        datas = mazeConfig.Datas;

        // Both lists are searched linearly, and the open list is fully re-sorted each round, so
        // each step costs time in proportion to the list sizes.
        List<ANode> openTable = new List<ANode>(); //待测节点列表
        List<ANode> closeTable = new List<ANode>();//已测节点列表

        ANode cur = null;
        ANode end = null;

        
        int x = Mathf.RoundToInt(curPos.x);
        int y = Mathf.RoundToInt(curPos.y);
        ANode startNode = new ANode(new Int2(x, y));

        //获取终点
        Vector2 endPos = mazeConfig.EndPos;
        Debug.Log(endPos.x + "," + endPos.y);
        // endNode is built from the config's EndPos and is used only to compute H; success is
        // decided by IsEnd on the grid.
        x = Mathf.RoundToInt(endPos.x);
        y = Mathf.RoundToInt(endPos.y);
        ANode endNode = new ANode(new Int2(x, y));

        openTable.Add(startNode);

        List<Int2> dirs = new List<Int2>();
        dirs.Add(new Int2(-1, 0));
        dirs.Add(new Int2(0, 1));
        dirs.Add(new Int2(1, 0));
        dirs.Add(new Int2(0, -1));

        Debug.Log("开始a*寻路: start Time == " + Time.realtimeSinceStartup);

        ANode tmp = null;
        while (openTable.Count > 0)
        {
            
            openTable.Sort(new Comparison<ANode>(sortItem));
            // The open node with the lowest F is taken. Ties come out in whatever order List.Sort
            // leaves them, because that sort is not stable.
            cur = openTable[0];
            openTable.RemoveAt(0);

            closeTable.Add(cur);
          
            for (int i = 0; i < 4; i++)
            {
                Int2 curPos2 = cur.pos + dirs[i];
                // Walls, cells outside the grid and cells already closed are skipped.
                if (!IsWalkable(curPos2) || closeTable.Find(c => c.pos == curPos2) != null)
                {
                    continue;
                }
               
                end = new ANode(curPos2);
                // A new cell is linked to cur and scored. A cell already open is relinked to cur
                // only if the path through cur gives it a lower G.
                if (openTable.Find(c => c.pos == curPos2) == null)
                {
                    end.pre = cur;
                    end.G = CalcG(cur, end);
                    end.H = CalcH(endNode, end);

                    end.CalcF();
                    openTable.Add(end);
                }
                else
                {
                    end = openTable.Find(c => c.pos == curPos2);
                    int G = CalcG(cur, end);
                    if (G < end.G) //如果从当前点走到这个点，消耗更少，则修改数据
                    {
                        end.pre = cur;
                        end.G = G;

                        end.CalcF();
                    }
                    
                }

                // The search ends as soon as a neighbour is the End cell, before that cell is
                // taken from the open list.
                if (IsEnd(end.pos))
                {
                    tmp = end;
                    break;
                }
                
            }
            if(tmp != null)
            {
                Debug.Log("找到终点 ： End Time ==  " + Time.realtimeSinceStartup);
                break;
            }
        }

        ANode start = null;
        if(tmp != null)
        {
            // Walks pre links back from the end, setting each predecessor's next to the node after
            // it. The node with no pre is the start and is returned, so callers follow next from
            // start to end. A null result means no route was found.
            while(tmp != null)
            {
                ANode tmp2 = tmp;
                tmp = tmp.pre;
                if(tmp != null)
                    tmp.next = tmp2;
                else
                    start = tmp2;
            }
        }else
        {
            Debug.Log("没有找到路径");
        }

        return start;
    }


    /// <summary>
    /// 计算G节点的值：  cur.G = cur.pre.G + GScore(斜对角走时为14，一个方向步数为10)
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    public int CalcG(ANode curNode, ANode nextNode)
    {
        int G = (Mathf.Abs(nextNode.pos.x - nextNode.pos.x) + Mathf.Abs(nextNode.pos.y - nextNode.pos.y)) == 2 ? 10 : 14;
        // With no current node the parent cost counts as 0, so the result is the step cost alone.
        int parentG = curNode != null ? curNode.G : 0;
        return G + parentG;
    }

    /// <summary>
    /// 计算H节点的值(估值 = 垂直和水平的距离 * 距离权重（10）)
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    public int CalcH(ANode end, ANode node)
    {
        // Manhattan distance times 10: a node at (1,2) with the end at (4,6) gives (3+4)*10 = 70.
        int step = Mathf.Abs(node.pos.x - end.pos.x) + Mathf.Abs(node.pos.y - end.pos.y);
        return step * 10;
    }



    /// <summary>
    /// 排序
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    static int sortItem(ANode a, ANode b)
    {
        // Ascending by F, so after sorting the cheapest node is at index 0.
        if (a.F < b.F)
        {
            return -1;
        }
        else if (a.F > b.F)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }



    /// <summary>
    /// 给出坐标，判断是否可以行走
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    private bool IsWalkable(Vector2 pos)
    {
        int xIndex = Mathf.RoundToInt(pos.x);
        int yIndex = Mathf.RoundToInt(pos.y);
        if (yIndex < 0 || xIndex < 0)
        {
            return false;
        }
        if (yIndex >= col || xIndex >= row)
        {
            return false;
        }
        if (datas[xIndex, yIndex] != (int)CellPasss.Wall)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same checks as the Vector2 overload but without rounding, for A* coordinates that are
    /// already integers.
    /// </summary>
    private bool IsWalkable(Int2 pos)
    {
        int xIndex = pos.x;
        int yIndex = pos.y;
        if (yIndex < 0 || xIndex < 0)
        {
            return false;
        }
        if (yIndex >= col || xIndex >= row)
        {
            return false;
        }
        if (datas[xIndex, yIndex] != (int)CellPasss.Wall)
        {
            return true;
        }
        return false;
    }

    private bool IsEnd(Vector2 pos)
    {
        int xIndex = Mathf.RoundToInt(pos.x);
        int yIndex = Mathf.RoundToInt(pos.y);
        if (yIndex < 0 || xIndex < 0)
        {
            return false;
        }
        if (yIndex >= col || xIndex >= row)
        {
            return false;
        }
        if (datas[xIndex, yIndex] == (int)CellPasss.End)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// True only for an in-bounds cell whose value is End, read from the shared datas field.
    /// </summary>
    private bool IsEnd(Int2 pos)
    {
        int xIndex = pos.x;
        int yIndex = pos.y;
        if (yIndex < 0 || xIndex < 0)
        {
            return false;
        }
        if (yIndex >= col || xIndex >= row)
        {
            return false;
        }
        if (datas[xIndex, yIndex] == (int)CellPasss.End)
        {
            return true;
        }
        return false;
    }
}
