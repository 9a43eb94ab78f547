/*
 * Two activity states; Active and Idle alias ACTIVE and IDLE.
 */
namespace LantaZo 
{
    public enum ComputerState
    {
        ACTIVE, IDLE, Active = ACTIVE, Idle = IDLE // Active, idletimeout
    }
}
