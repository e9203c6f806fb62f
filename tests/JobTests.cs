using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests : Session
{
    [Fact]
    public void Title()
    {
        Launch();
        Assert.True(Shows("Title.tex[0]"));
        Assert.True(Shows("250"));
        Tap("Title.style[0].normal");
        Assert.Equal("Effects", Application.loadedLevelName);
    }

    [Fact]
    public void SolvingAPuzzle()
    {
        Launch();
        Play(0);
        Win();
        Assert.Equal(1, SaveData.current.level);
        Assert.Equal("Effects", Application.loadedLevelName);
    }
}
