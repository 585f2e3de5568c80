// Stand-in for the TinyIoC library, which no package registry here serves. The program only
// creates the container and checks it; it calls none of its members.
namespace TinyIoC
{
    public sealed class TinyIoCContainer
    {
    }
}
