using UnityEngine;

/////////////////////ENUMS\\\\\\\\\\\\\\\\\\\\\\
public enum GameState {
    WAITINGFORINPUT,    //Player input on title screen
    ROUNDSTARTING,      //QTE Event as round of play begins
    ROUNDFINISHED,      //Winner revealed
    PLAY,               //During play round
    PAUSED,             //Paused during play round
    QUIT                //Quit from main menu
};

public enum PlrState {
    WAITING_FOR_CONTROLLER, //No controller attached; player inactive
    GETTING_UP,
    ACTIVE,                 //Player active and ready to play
    STUNNED,                //Stunned by hazard
    SHOVING                 //Shoving another player out of the way
};

/// <summary>
/// GenerateRobot sets BROKEN, and CompleteRepair in RobotScript sets REPAIRED.
/// </summary>
public enum RepairStage
{
    BROKEN,
    REPAIRING,
    REPAIRED
}
