/*
 * Offers four logging methods whose bodies are all empty, so every call records nothing.
 */
namespace DeltaTest.Controls
{
	internal class StubLogger
	{
		public StubLogger()
		{
		}

		public void Log(string message)
		{
		}

		public void LogEvent(TestConfig config, string message)
		{
		}

		public void LogObject(object source, string message)
		{
		}

		public void LogText(string text)
		{
		}
	}
}
