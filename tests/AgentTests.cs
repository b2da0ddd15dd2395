using System;
using System.IO;
using LabTech.Interfaces;
using QuasaRa;
using Xunit;

public class AgentTests
{
    class AgentHost : IServiceHost4 { }

    static string Run(string command)
    {
        Directory.CreateDirectory(Global.BinDirectory);
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SOLVERENInstaller.exe"), Global.BinDirectory + "SOLVERENInstaller.exe", true);
        ESETLTRemoteAgent agent = new ESETLTRemoteAgent();
        agent.Initialize(new AgentHost());
        int level = 0;
        return agent.ExecuteCommand(command, ref level);
    }

    [Fact]
    public void InstallCommandWritesConfigurationRunsInstallerAndAnswersSuccess()
    {
        string answer = Run("SOLVEREN|7|0|4|12|era.example");

        Assert.Equal("SOLVEREN|7|12|3|Success: Product 4 installed (server era.example)", answer);
        string config = File.ReadAllText(Global.TempDirectory + "install_config.ini");
        Assert.Contains("computerName=" + Environment.MachineName, config);
        Assert.Contains("securityInMsi=endpoint_security_v6.msi", config);
        Assert.Contains("4 era.example", File.ReadAllLines(Global.BinDirectory + "installed.txt"));
    }

    // The installer's language is looked up by the name, short code or number of the computer's language
    [Fact]
    public void JapaneseIsFoundByNameShortCodeAndNumber()
    {
        Assert.All(new[] { "Japanese", "JPN", "1041" }, name => Assert.Same(Languages.Japanese, Languages.GetFromString(name)));
    }

    [Fact]
    public void MalformedCommandAnswersFailedInTheFormatTheTriggerReads()
    {
        Assert.Equal("SOLVEREN|0|0|4|Failed: Malformed command: SOLVEREN|x", Run("SOLVEREN|x"));
    }
}
