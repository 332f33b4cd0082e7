namespace FlamingoNXtNet
{
  /// <summary>
  /// Data the plug-in keeps on an object or a light as an XML user string: its key, its XML tag,
  /// the XML it writes, and the parse of that XML back.
  /// </summary>
  public interface IFlamingoNXtUserData
  {
    string UserStringKey();
    string XMLTag();
    string XMLString();
    bool ParseUserData(CFlamingoNXtParseXMLString parser);
  }
}
