using Xunit;
namespace TalveDex.Tests { public class Placeholder { [Fact] public void Runs() { } } }
