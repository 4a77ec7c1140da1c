/*
 * Replays the README's example session through Program.Main and compares every printed line with
 * the README. The input is the quoted printf argument, with literal \n turned into newlines, and
 * the expected output runs from the next line to the closing code fence.
 */
using System;
using System.IO;
using Xunit;

public class ExampleTests : SceneTest
{
	// The README's session, typed into the example, prints what the README shows
	[Fact]
	public void PlaysTheReadmeSession()
	{
		string directory = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(directory, "README.md"))) directory = Path.GetDirectoryName(directory);
		string readme = File.ReadAllText(Path.Combine(directory, "README.md"));
		// 13 is the length of the marker "$ printf -- '", so the substring starts just inside the
		// opening quote.
		string session = readme.Substring(readme.IndexOf("$ printf -- '") + 13);
		string input = session.Substring(0, session.IndexOf('\'')).Replace("\\n", "\n");
		string output = session.Substring(session.IndexOf('\n') + 1);
		output = output.Substring(0, output.IndexOf("```"));
		Console.SetIn(new StringReader(input));
		Assert.Equal(output, Heard(Program.Main));
		Assert.Contains("held=Crate", output);
	}
}
