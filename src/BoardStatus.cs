/// <summary>
/// Five board states, numbered zero to four in the order listed.
/// </summary>
public enum BoardStatus {
	bsShowing,
	bsPlaying,
	bsNotCompleted,
	bsCompletedWaitFinish,
	bsCompleted
}
