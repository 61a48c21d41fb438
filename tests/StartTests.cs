using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

public class StartTests
{
    // J1, J2, J3: the first start, the nickname, the first base and its centre building
    [Fact]
    public void NewPlayerReachesMainMenu()
    {
        using (Game g = new Game())
        {
            Assert.True(Game.Shown("NicForm"));
            g.Do("type NicText Bob", "click 100");
            Assert.True(Game.Shown("BaseNameForm"));
            Assert.False(Game.Shown("BaseNameSize"));
            g.Do("type BaseNameText Alpha", "click 102");
            Assert.True(Game.Shown("MenuBuild"));
            g.Do("click 830", "click 800", "click 200");
            Assert.True(Game.Shown("MenuMain"));
            Assert.Equal("Bob", Game.Text("Nic"));
            Assert.Equal("Recruit", Game.Text("Level"));
        }
    }

    // J1: a server that takes the first request and never answers: the frames go on, and its 10 s
    // timeout gives the request up
    [Fact]
    public async Task UnansweredRequestTimesOut()
    {
        TcpListener silent = new TcpListener(IPAddress.Parse(Game.ip), 8301);
        silent.Start();
        try
        {
            Task<Game> start = Task.Run(() => new Game(false));
            Assert.Same(start, await Task.WhenAny(start, Task.Delay(20000)));
            Game g = await start;
            Task run = Task.Run(() => g.Do("run 500"));
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(30000)));
            Assert.Contains("[timeout  get: 0", File.ReadAllText(g.data + "/saves/log.txt"));
        }
        finally
        {
            silent.Stop();
        }
    }

    // J2: an empty nickname sends nothing
    [Fact]
    public void EmptyNicknameKeepsTheForm()
    {
        using (Game g = new Game())
        {
            g.Do("type NicText", "click 100");
            Assert.True(Game.Shown("NicForm"));
            Assert.Equal(0u, g.Get<uint>("idClient"));
        }
    }
}
