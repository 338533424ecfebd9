// Converts the recordset JSON file named on the command line and prints the result.
using System;
using System.IO;

class Program
{
	static void Main(string[] args)
	{
		Console.WriteLine(new CodeListConverter.CodeListConverter().DataFromBiroLang(File.ReadAllText(args[0])));
	}
}
