/*
 * Eleven values 0 to 10: Text first as the default, then current, start and end date and time
 * variants, and Duration.
 */
namespace NorlaRel
{
    public enum OutputMode { 
        Text,
        CurrentDateTime, 
        CurrentDate, 
        CurrentTime, 
        StartDateTime, 
        StartDate,
        StartTime,
        EndDateTime,
        EndDate,
        EndTime,
        Duration
    }
}
