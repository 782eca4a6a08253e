/*
 * Queues one step that loads the maze tab panel prefab from Resources and instantiates it.
 */
using UnityEngine;
using static SystemDelegate;

public class MazeStepStep : StepsPage
{
    public const  string UI_MAZE_PATH = "Maze/Prefabs/UIMazeTabPanel";
    public MazeStepStep()
    {
        steps.Enqueue(OpenMaze);
    }

    void OpenMaze()
    {
        Object.Instantiate(Resources.Load(UI_MAZE_PATH));
    }
}
