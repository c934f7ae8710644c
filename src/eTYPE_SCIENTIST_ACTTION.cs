namespace zaltanix.idlechoco
{
    /// <summary>
    /// What a scientist does at a laboratory spot. Premium scientists draw only the first three.
    /// </summary>
    public enum eTYPE_SCIENTIST_ACTTION
    {
        IDLE,
        BOARD,
        MICRO,
        PC,
    }
}
