using Xunit;
public class SmokeTests { [Fact] public void Builds() { Scene.Build(Scene.Game); } }
