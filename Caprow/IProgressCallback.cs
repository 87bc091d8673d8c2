namespace Caprow
{
	/// <summary>
	/// Progress reports sent from a worker thread to a progress display.
	/// </summary>
	public interface IProgressCallback
	{
		void SetText(string text);
		void Begin(int minimum, int maximum);
		void StepTo(int val);
		void End();
	}
}
