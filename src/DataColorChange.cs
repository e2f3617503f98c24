using System.Collections.Generic;

/// <summary>
/// Objects to repaint: one entity (idObject with colObject), or, while idObject is -10, the
/// entities of idObjects with the containers of colObjects at the same index.
/// </summary>
public class DataColorChange
{
  public int idObject = -10;
  public ComColorContainer colObject;
  public List<int> idObjects = new List<int>();
  public List<ComColorContainer> colObjects = new List<ComColorContainer>();
}
