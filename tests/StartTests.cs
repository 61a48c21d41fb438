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
