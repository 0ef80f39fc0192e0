// Stand-in for Beebyte's obfuscator attribute [Skip]: marks a class the obfuscator leaves alone; it does nothing.
namespace Beebyte.Obfuscator
{
    [System.AttributeUsage(System.AttributeTargets.All)]
    public class SkipAttribute : System.Attribute { }
}
