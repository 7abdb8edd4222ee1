/// <summary>
/// Same gem panel behavior as PanelGems, unchanged, under a separate type.
/// </summary>
public class PanelGems2 : PanelGems
{

}
