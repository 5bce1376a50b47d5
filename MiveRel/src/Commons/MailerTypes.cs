namespace MiveRel.Commons
{
    /// <summary>
    /// Where SendMailerPage sends the selected bags; the page casts the chosen action's index to it.
    /// </summary>
    public enum SendMailerType
    {
        ToTTKT = 0,
        ToPostOffice = 1
    }

    /// <summary>
    /// What ReceiveMailerPage does with the selected bags.
    /// </summary>
    public enum ReceiveMailerType
    {
        RECEIVE_AND_WRITING_DISTRIBUTION_BOOK,
        RECEIVE_ONLY
    }
}
