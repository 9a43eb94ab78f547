namespace LantaZo 
{
    public enum ComputerState
    {
        /// <summary>
        /// Idle corresponds to an idle timeout.
        /// </summary>
        ACTIVE, IDLE // Active, idletimeout
    }
}
