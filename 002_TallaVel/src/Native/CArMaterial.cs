using System;
using System.Runtime.InteropServices;
using TallaVel;

/// <summary>
/// The material's own methods: building, copying and freeing the tree, moving the tree pointer, images, thumbnail,
/// and reading and writing through the toolkit's XML.
/// </summary>
public unsafe partial struct CArMaterial
{
  const int kLeaf = -1;

  /// <summary>
  /// A leaf with the toolkit's defaults: grey plastic.
  /// </summary>
  internal CArMaterial* Construct()
  {
    fixed (CArMaterial* self = &this)
    {
      *self = default(CArMaterial);
      m_Color = new ArNxtColor(0.5f, 0.5f, 0.5f, 1f);
      m_HighlightColor = new ArNxtColor(1f, 1f, 1f, 1f);
      m_VaryColor = new ArNxtColor(0f, 0f, 0f, 1f);
      m_iNodeType = kLeaf;
      m_fHighlightIntensity = 0.2f;
      m_fShininess = 0.5f;
      m_fShininessY = 0.5f;
      m_fIndexOfRefraction = 1f;
      m_fScale = 1f;
      m_ScaleXYZ.Set(1f, 1f, 1f);
      m_fWeight = 0.5f;
      m_fWeightY = 0.5f;
      m_fPreviewScale = 1f;
      for (int i = 0; i < 5; i++)
      {
        m_fBumpScale[i] = 1f;
        m_fBumpScaleXYZ[3 * i] = m_fBumpScaleXYZ[3 * i + 1] = m_fBumpScaleXYZ[3 * i + 2] = 1f;
      }
      return self;
    }
  }

  /// <summary>
  /// A deep copy of source: its values, children, images and thumbnail.
  /// </summary>
  internal CArMaterial* Construct(CArMaterial* source)
  {
    fixed (CArMaterial* self = &this)
    {
      *self = *source;
      m_pChild0 = Copy(source->m_pChild0);
      m_pChild1 = Copy(source->m_pChild1);
      m_pImage0 = CopyImage(source->m_pImage0);
      m_pImage1 = CopyImage(source->m_pImage1);
      m_pImage2 = CopyImage(source->m_pImage2);
      m_pImage3 = CopyImage(source->m_pImage3);
      m_pBlendImage = (CArImageMap*)CopyImage((CArMaterialImage*)source->m_pBlendImage);
      m_pThumbnail = null;
      m_iThumbnailSize = 0;
      SetThumbnail(source->m_pThumbnail, source->m_iThumbnailSize);
      return self;
    }
  }

  internal void Assign(CArMaterial* source)
  {
    fixed (CArMaterial* self = &this)
    {
      if (self != source)
      {
        Destruct();
        Construct(source);
      }
    }
  }

  /// <summary>
  /// Frees what the material owns (children, images, thumbnail), not the material itself.
  /// </summary>
  internal void Destruct()
  {
    Free(m_pChild0);
    Free(m_pChild1);
    FreeImage(m_pImage0);
    FreeImage(m_pImage1);
    FreeImage(m_pImage2);
    FreeImage(m_pImage3);
    FreeImage((CArMaterialImage*)m_pBlendImage);
    ArNxtToolkitApi.ArNxt_Free(m_pThumbnail);
    m_pChild0 = m_pChild1 = null;
    m_pImage0 = m_pImage1 = m_pImage2 = m_pImage3 = null;
    m_pBlendImage = null;
    m_pThumbnail = null;
    m_iThumbnailSize = 0;
  }

  internal static CArMaterial* Copy(CArMaterial* source)
  {
    if (source == null)
    {
      return null;
    }
    CArMaterial* p = (CArMaterial*)MallocHelper.Alloc(sizeof(CArMaterial));
    return p->Construct(source);
  }

  internal static void Free(CArMaterial* p)
  {
    if (p != null)
    {
      p->Destruct();
      ArNxtToolkitApi.ArNxt_Free(p);
    }
  }

  static CArMaterialImage* CopyImage(CArMaterialImage* source)
  {
    if (source == null)
    {
      return null;
    }
    CArMaterialImage* p = (CArMaterialImage*)MallocHelper.Alloc(sizeof(CArMaterialImage));
    *p = *source;
    p->m_Map.m_pPixels = null;
    ArNxtToolkitApi.ArImageMap_Copy(&p->m_Map, &source->m_Map);
    return p;
  }

  static void FreeImage(CArMaterialImage* p)
  {
    if (p != null)
    {
      ArNxtToolkitApi.ArImageMap_Unload(&p->m_Map);
      ArNxtToolkitApi.ArNxt_Free(p);
    }
  }

  /// <summary>
  /// The node the tree pointer is on: from the root, one child a level, bit i of the path choosing the child of
  /// level i + 1. The root when the path leads nowhere.
  /// </summary>
  internal CArMaterial* Current()
  {
    fixed (CArMaterial* self = &this)
    {
      CArMaterial* node = self;
      for (uint i = 0; i < m_uLevel && node != null; i++)
      {
        node = ((m_uPath >> (int)i) & 1u) == 0 ? node->m_pChild0 : node->m_pChild1;
      }
      return node != null ? node : self;
    }
  }

  CArMaterial* Parent()
  {
    fixed (CArMaterial* self = &this)
    {
      CArMaterial* node = self;
      for (uint i = 0; i + 1 < m_uLevel && node != null; i++)
      {
        node = ((m_uPath >> (int)i) & 1u) == 0 ? node->m_pChild0 : node->m_pChild1;
      }
      return m_uLevel == 0 ? null : node;
    }
  }

  internal int NodeType()
  {
    return Current()->m_iNodeType;
  }

  internal int GetNodeType()
  {
    return Current()->m_iNodeType;
  }

  /// <summary>
  /// Sets the node type of the current node; a leaf type collapses it, a node type makes it a node.
  /// </summary>
  internal void SetNodeType(int iType, int bKeepChildren)
  {
    if (iType == kLeaf)
    {
      CollapseNode();
    }
    else if (Current()->m_pChild0 == null)
    {
      CreateNode(iType);
    }
    else
    {
      Current()->m_iNodeType = iType;
    }
  }

  /// <summary>
  /// Makes the current leaf a node of type iType whose two children start as copies of the leaf.
  /// </summary>
  internal void CreateNode(int iType)
  {
    CArMaterial* node = Current();
    CArMaterial leaf = *node;
    leaf.m_pChild0 = leaf.m_pChild1 = null;
    CArMaterial* child0 = Copy(&leaf);
    CArMaterial* child1 = Copy(&leaf);
    node->m_pChild0 = child0;
    node->m_pChild1 = child1;
    node->m_iNodeType = iType;
  }

  /// <summary>
  /// Makes the current node a leaf again, keeping the values of its first child.
  /// </summary>
  internal void CollapseNode()
  {
    CArMaterial* node = Current();
    if (node->m_pChild0 != null)
    {
      CArMaterial* child0 = node->m_pChild0;
      CArMaterial* child1 = node->m_pChild1;
      fixed (CArMaterial* self = &this)
      {
        uint path = self->m_uPath, level = self->m_uLevel;
        int template = self->m_iTemplate;
        float previewScale = self->m_fPreviewScale;
        node->Destruct();
        *node = *child0;
        ArNxtToolkitApi.ArNxt_Free(child0);
        Free(child1);
        self->m_uPath = path;
        self->m_uLevel = level;
        self->m_iTemplate = template;
        self->m_fPreviewScale = previewScale;
      }
    }
    node->m_iNodeType = kLeaf;
  }

  /// <summary>
  /// Replaces the current node by its child iChild. 1 when done, 0 when it has no such child.
  /// </summary>
  internal int Prune(int iChild)
  {
    CArMaterial* node = Current();
    CArMaterial* child = iChild == 0 ? node->m_pChild0 : iChild == 1 ? node->m_pChild1 : null;
    if (child == null)
    {
      return 0;
    }
    CArMaterial* keep = Copy(child);
    ReplaceNode(node, keep);
    return 1;
  }

  /// <summary>
  /// Replaces the current node by a copy of material. 1 when done.
  /// </summary>
  internal int Replace(CArMaterial* material)
  {
    if (material == null)
    {
      return 0;
    }
    ReplaceNode(Current(), Copy(material));
    return 1;
  }

  /// <summary>
  /// Replaces the current node by a copy of its parent's child iIndex. 1 when done, 0 at the root.
  /// </summary>
  internal int MatchSibling(int iIndex)
  {
    CArMaterial* parent = Parent();
    CArMaterial* sibling = parent == null ? null : iIndex == 0 ? parent->m_pChild0 : parent->m_pChild1;
    if (sibling == null || sibling == Current())
    {
      return 0;
    }
    ReplaceNode(Current(), Copy(sibling));
    return 1;
  }

  void ReplaceNode(CArMaterial* node, CArMaterial* replacement)
  {
    fixed (CArMaterial* self = &this)
    {
      uint path = self->m_uPath, level = self->m_uLevel;
      node->Destruct();
      *node = *replacement;
      ArNxtToolkitApi.ArNxt_Free(replacement);
      self->m_uPath = path;
      self->m_uLevel = level;
    }
  }

  /// <summary>
  /// Moves the tree pointer to level iLevel on path iPath. 1 when a node is there, 0 (and no move) otherwise.
  /// </summary>
  internal int SetMaterialTreePtr(uint iLevel, uint iPath)
  {
    uint level = m_uLevel, path = m_uPath;
    m_uLevel = iLevel;
    m_uPath = iPath;
    fixed (CArMaterial* self = &this)
    {
      CArMaterial* node = self;
      for (uint i = 0; i < iLevel && node != null; i++)
      {
        node = ((iPath >> (int)i) & 1u) == 0 ? node->m_pChild0 : node->m_pChild1;
      }
      if (node == null)
      {
        m_uLevel = level;
        m_uPath = path;
        return 0;
      }
      return 1;
    }
  }

  internal int SetMaterialTreePtr(PtrPos kWhere)
  {
    switch (kWhere)
    {
      case PtrPos.kPtrRoot:
        return SetMaterialTreePtr(0u, 0u);
      case PtrPos.kPtrParent:
        return m_uLevel == 0 ? 0 : SetMaterialTreePtr(m_uLevel - 1, m_uPath & ((1u << (int)(m_uLevel - 1)) - 1));
      case PtrPos.kPtrFirstChild:
        return SetMaterialTreePtr(m_uLevel + 1, m_uPath);
      default:
        return SetMaterialTreePtr(m_uLevel + 1, m_uPath | (1u << (int)m_uLevel));
    }
  }

  internal CArMaterialImage* Image(int iIndex)
  {
    CArMaterial* node = Current();
    switch (iIndex)
    {
      case 0: return node->m_pImage0;
      case 1: return node->m_pImage1;
      case 2: return node->m_pImage2;
      case 3: return node->m_pImage3;
      default: return null;
    }
  }

  /// <summary>
  /// Gives image slot iIndex of the current node a copy of map (its pixels and settings); null empties the slot.
  /// </summary>
  internal void SetImage(int iIndex, CArImageMap* map)
  {
    CArMaterial* node = Current();
    CArMaterialImage** slot = iIndex == 0 ? &node->m_pImage0 : iIndex == 1 ? &node->m_pImage1
      : iIndex == 2 ? &node->m_pImage2 : iIndex == 3 ? &node->m_pImage3 : null;
    if (slot == null)
    {
      return;
    }
    if (map == null)
    {
      FreeImage(*slot);
      *slot = null;
      return;
    }
    if (*slot == null)
    {
      *slot = (CArMaterialImage*)MallocHelper.Alloc(sizeof(CArMaterialImage));
      (*slot)->m_fStrength = 1f;
      (*slot)->m_fTileX = (*slot)->m_fTileY = 1f;
      (*slot)->m_iChannels = 1;
    }
    if (&(*slot)->m_Map != map)
    {
      ArNxtToolkitApi.ArImageMap_Unload(&(*slot)->m_Map);
      (*slot)->m_Map = *map;
      (*slot)->m_Map.m_pPixels = null;
      ArNxtToolkitApi.ArImageMap_Copy(&(*slot)->m_Map, map);
    }
  }

  internal void SetThumbnail(void* data, int iLength)
  {
    ArNxtToolkitApi.ArNxt_Free(m_pThumbnail);
    m_pThumbnail = null;
    m_iThumbnailSize = 0;
    if (data != null && iLength > 0)
    {
      m_pThumbnail = (byte*)MallocHelper.Alloc(iLength);
      Buffer.MemoryCopy(data, m_pThumbnail, iLength, iLength);
      m_iThumbnailSize = iLength;
    }
  }

  /// <summary>
  /// A thumbnail of the material: its preview rendered as a small bitmap file in memory. 1 when made.
  /// </summary>
  internal int PrepareThumbnail(int iPasses)
  {
    byte[] bmp = Module1.ThumbnailBitmapFile(Current()->m_Color, 64);
    fixed (byte* p = bmp)
    {
      SetThumbnail(p, bmp.Length);
    }
    return 1;
  }

  /// <summary>
  /// Writes the material (its values, images and children) as an ArMaterial element. 1 when written.
  /// </summary>
  internal int Write(CArXmlWriter* pWriter, int bRoot)
  {
    fixed (CArMaterial* self = &this)
    {
      WriteNode(pWriter, self, "ArMaterial");
    }
    return 1;
  }

  internal int WriteLeaf(CArXmlWriter* pWriter)
  {
    return Write(pWriter, 0);
  }

  internal int WriteNode(CArXmlWriter* pWriter)
  {
    return Write(pWriter, 0);
  }

  static void WriteNode(CArXmlWriter* w, CArMaterial* node, string tag)
  {
    ArXmlFields.Begin(w, tag);
    ArXmlFields.Write(w, "Values", node, typeof(CArMaterial));
    CArMaterialImage*[] images = { node->m_pImage0, node->m_pImage1, node->m_pImage2, node->m_pImage3 };
    for (int i = 0; i < images.Length; i++)
    {
      if (images[i] != null)
      {
        ArXmlFields.Write(w, "Image" + i, images[i], typeof(CArMaterialImage));
      }
    }
    if (node->m_pChild0 != null)
    {
      WriteNode(w, node->m_pChild0, "Child0");
      WriteNode(w, node->m_pChild1, "Child1");
    }
    ArXmlFields.End(w);
  }

  /// <summary>
  /// Reads the first ArMaterial element under pParent (anywhere when null). 1 when one was read.
  /// </summary>
  internal int Read(CArXmlReader* pReader, CArXmlNode* pParent)
  {
    CArXmlNode* node = ArXmlFields.Find(pReader, "ArMaterial", pParent);
    if (node == null)
    {
      return 0;
    }
    fixed (CArMaterial* self = &this)
    {
      Destruct();
      Construct();
      ReadNode(node, self);
    }
    return 1;
  }

  internal int ReadI(CArXmlReader* pReader, CArXmlNode* pParent)
  {
    return Read(pReader, pParent);
  }

  internal int ReadLeaf(CArXmlReader* pReader, CArXmlNode* pParent)
  {
    return Read(pReader, pParent);
  }

  internal int ReadNode(CArXmlReader* pReader, CArXmlNode* pParent)
  {
    return Read(pReader, pParent);
  }

  static void ReadNode(CArXmlNode* node, CArMaterial* target)
  {
    CArXmlNode* values = ArXmlFields.Child(node, "Values");
    if (values != null)
    {
      ArXmlFields.Read(values, target, typeof(CArMaterial));
    }
    target->m_pChild0 = target->m_pChild1 = null;
    target->m_pImage0 = target->m_pImage1 = target->m_pImage2 = target->m_pImage3 = null;
    target->m_pBlendImage = null;
    target->m_pThumbnail = null;
    target->m_iThumbnailSize = 0;
    for (int i = 0; i < 4; i++)
    {
      CArXmlNode* imageNode = ArXmlFields.Child(node, "Image" + i);
      if (imageNode != null)
      {
        CArMaterialImage image = default(CArMaterialImage);
        ArXmlFields.Read(imageNode, &image, typeof(CArMaterialImage));
        image.m_Map.m_pPixels = null;
        target->SetImageValues(i, &image);
      }
    }
    CArXmlNode* child0 = ArXmlFields.Child(node, "Child0");
    CArXmlNode* child1 = ArXmlFields.Child(node, "Child1");
    if (child0 != null && child1 != null)
    {
      target->m_pChild0 = (CArMaterial*)MallocHelper.Alloc(sizeof(CArMaterial));
      target->m_pChild1 = (CArMaterial*)MallocHelper.Alloc(sizeof(CArMaterial));
      target->m_pChild0->Construct();
      target->m_pChild1->Construct();
      ReadNode(child0, target->m_pChild0);
      ReadNode(child1, target->m_pChild1);
    }
  }

  /// <summary>
  /// Image slot iIndex of this node takes image's settings and loads its file.
  /// </summary>
  void SetImageValues(int iIndex, CArMaterialImage* image)
  {
    CArMaterialImage* p = (CArMaterialImage*)MallocHelper.Alloc(sizeof(CArMaterialImage));
    *p = *image;
    p->m_Map.m_bLoaded = 0;
    if (p->m_Map.m_szName[0] != '\0')
    {
      ArNxtToolkitApi.ArImageMap_Load(&p->m_Map, p->m_Map.m_szName);
    }
    switch (iIndex)
    {
      case 0: m_pImage0 = p; break;
      case 1: m_pImage1 = p; break;
      case 2: m_pImage2 = p; break;
      default: m_pImage3 = p; break;
    }
  }
}

/// <summary>
/// The decal's reading and writing through the toolkit's XML: an ArDecal element of its values and its material.
/// </summary>
public unsafe partial struct CArDecal
{
  internal int Write(CArXmlWriter* w)
  {
    fixed (CArDecal* self = &this)
    {
      ArXmlFields.Begin(w, "ArDecal");
      ArXmlFields.Write(w, "Values", self, typeof(CArDecal));
      if (m_pMaterial != null)
      {
        m_pMaterial->Write(w, 0);
      }
      ArXmlFields.End(w);
    }
    return 1;
  }

  /// <summary>
  /// Reads the first ArDecal element: its values, its image (loaded from its file) and its material. 1 when read.
  /// </summary>
  internal int Read(CArXmlReader* r)
  {
    CArXmlNode* node = ArXmlFields.Find(r, "ArDecal", null);
    if (node == null)
    {
      return 0;
    }
    fixed (CArDecal* self = &this)
    {
      CArMaterial* material = m_pMaterial;
      float* pixels = m_Map.m_pPixels;
      CArXmlNode* values = ArXmlFields.Child(node, "Values");
      if (values != null)
      {
        ArXmlFields.Read(values, self, typeof(CArDecal));
      }
      m_pMaterial = material;
      m_Map.m_pPixels = pixels;
      if (m_Map.m_szName[0] != '\0')
      {
        ArNxtToolkitApi.ArImageMap_Load(&self->m_Map, self->m_Map.m_szName);
      }
      if (m_pMaterial == null)
      {
        ArNative.ArPrepMaterial(self);
      }
      m_pMaterial->Read(r, node);
    }
    return 1;
  }
}
