using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using UnityEngine;
using Xunit;
using static LowLevel.Translator;

public class RadioLinkTests
{
    /// <summary>The commander as the program makes it, found on the stand-in base loaded from the settings file.</summary>
    private static ICommander Connect(string settings = null)
    {
        RadioBase.Load(settings ?? RadioBase.DefaultSettingsPath);
        Scene.Start(typeof(UnityThread));
        ICommander commander = InterfaceReciever.RecieveIConfForm(new GameObject("Handler"));
        Assert.Equal(settings == null ? Base.OK : Base.BaseConnectionFail, Call<Base>(done => commander.FindTranslator((msg, id) => done(msg))));
        return commander;
    }

    /// <summary>Runs frames until the call's callback comes back on the main thread.</summary>
    private static T Call<T>(Action<Action<T>> call)
    {
        bool done = false;
        T result = default(T);
        call(value =>
        {
            result = value;
            done = true;
        });
        Assert.True(EngineLoop.RunUntil(() => done, 20f));
        return result;
    }

    private static HeadBand ReadHeadband(ICommander commander, uint uid)
    {
        HeadBand band = new HeadBand { uid = uid };
        Assert.Equal(Base.OK, Call<Base>(done => commander.FindDeviceConf(band, done)));
        return band;
    }

    [Fact]
    public void FindsTheBaseReadsItsInfoAndListsItsDevices()
    {
        ICommander commander = Connect();
        Radiobase radiobase = new Radiobase();

        Assert.Equal(Base.OK, Call<Base>(done => commander.GetRadiobaseConfiguration(radiobase, done)));
        List<Device> devices = Call<List<Device>>(done => commander.FindAllDevices((count, list, msg) => done(list)));

        Assert.Equal(SerialPort.GetPortNames()[0], radiobase.serialPort.PortName);
        Assert.Equal(0xB0000001u, radiobase.uid);
        Assert.Equal(1, radiobase.frequency);
        Assert.Equal(new uint[] { 0xA1000001, 0xA1000002, 0xA1000003, 0xD1000001 }, devices.Select(d => d.uid).OrderBy(u => u));
    }

    [Fact]
    public void ConfigurationsFillTheModelsAndASettingReadsBack()
    {
        ICommander commander = Connect();
        HeadBand band = ReadHeadband(commander, 0xA1000002);
        ControlPoint point = new ControlPoint { uid = 0xD1000001 };
        Assert.Equal(Base.OK, Call<Base>(done => commander.FindDeviceConf(point, done)));
        List<Tagger> taggers = Call<List<Tagger>>(done => commander.GetTaggers(band, (count, list, msg) => done(list)));
        Assert.Equal(Base.OK, Call<Base>(done => commander.FindTaggerConf(band, taggers[0], done)));

        Assert.Equal(new object[] { 2, 1, 5, 100 }, new object[] { (int)band.id, (int)band.team, (int)band.VERSION, (int)band.health });
        Assert.Equal(new object[] { 100, 3, 1 }, new object[] { (int)point.id, (int)point.VERSION, (int)point.scenario });
        Assert.Equal(RadioBase.FindHeadband(0xA1000002).taggers[0].damage, taggers[0].damage);

        Assert.Equal(Base.OK, Call<Base>(done => commander.SetIndividual(band, CommandInfo.SET_Life, new List<int> { 7 }, done)));
        Assert.Equal(Base.OK, Call<Base>(done => commander.SetIndividual(point, CommandToControlPoint.C_Team, new List<int> { 2 }, done)));
        Assert.Equal(Base.OK, Call<Base>(done => commander.FindDeviceConf(point, done)));

        Assert.Equal(7, band.life);
        Assert.Equal(7, ReadHeadband(commander, 0xA1000002).life);
        Assert.Equal(2, point.team);
    }

    [Fact]
    public void ARoundBringsHitEventsBetweenTeams()
    {
        ICommander commander = Connect();
        List<Device> bands = new List<Device> { ReadHeadband(commander, 0xA1000001), ReadHeadband(commander, 0xA1000002) };

        Assert.Equal(Base.OK, Call<Base>(done => commander.StartRoundAll(done)));
        List<EventPacket> packets = new List<EventPacket>();
        for (int i = 0; i < 3; i++)
        {
            packets.AddRange(Call<List<EventPacket>>(done => commander.GetMultiEvent(bands, (msg, list) => done(list))));
        }

        Assert.Contains(packets, p => p.playerID == 1 && p.eventID == 2);
        Assert.Contains(packets, p => p.playerID == 2 && p.eventID == 1);
    }

    [Fact]
    public void WithNoBaseAnsweringTheCallsReportBaseConnectionFail()
    {
        string settings = Path.Combine(Directory.CreateTempSubdirectory("radiobase").FullName, "radiobase.json");
        File.WriteAllText(settings, "{\"port\": 9, \"answers\": false}");
        ICommander commander = Connect(settings);

        Assert.Equal(Base.BaseConnectionFail, Call<Base>(done => commander.SetIndividual(new HeadBand { uid = 0xA1000001 }, CommandInfo.SET_Life, new List<int> { 3 }, done)));
    }
}
