/// <summary>
/// Reports loading progress, whether loading has finished, and a description text.
/// </summary>
public interface IYJLoading
{
	float GetLoadingProgress();
	bool IsLoadingDone();
	string GetLoadingDesc();
}
