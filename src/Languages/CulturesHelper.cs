namespace Norremex.Languages
{
    public class CulturesHelper
    {
    }
}
