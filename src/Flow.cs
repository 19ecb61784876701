/// <summary>
/// Parameterless callback type of the OnConflictResolved event on UI category conflict behaviours.
/// </summary>
public delegate void ConflictResolvingHandler();
