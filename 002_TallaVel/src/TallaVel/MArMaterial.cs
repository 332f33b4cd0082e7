/*
 * Wraps a native material node for managed code, with a read pointer m_cptr and a write pointer
 * m_ptr, where a null m_ptr means read-only. The public constructors allocate and construct a
 * native material and set the delete flag. The internal ones adopt an existing pointer and may
 * take ownership of it or hold an owner object. Tree-editing, XML read/write, thumbnail and
 * tree-pointer methods check m_ptr, throw ConstException when the wrapper is read-only, and
 * otherwise forward to the native object. Dispose(true) calls unmgdFree and the finalizer path
 * calls unmgdFinalize.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;

namespace TallaVel
{
 public partial class MArMaterial : IArMaterial, IDisposable
 { 
internal unsafe CArMaterial* m_ptr;
internal unsafe CArMaterial* m_cptr;
/// <summary>
/// Holds the object this material was taken from, which keeps that object reachable for as long as
/// this wrapper is.
/// </summary>
internal object m_pOwnerObject;
/// <summary>
/// Delete flag: the public constructors set it, ReleaseOwnership and the read-only constructor
/// clear it, and handleDelete chooses it otherwise.
/// </summary>
internal bool m_bDoDelete;

public unsafe MArMaterial( MArMaterial mat )
{
	m_bDoDelete=true;
	// Raw native memory is allocated first and constructed in place. If Construct throws,
	// bConstructed stays false and the finally block returns the memory with OperatorDelete. A
	// null allocation skips construction and leaves both pointers null.
	CArMaterial* ptr=(CArMaterial*)libcpp.OperatorNew((uint)sizeof(CArMaterial));
	bool bConstructed=false;
	try
	{
		if( null!=ptr )
		{
			// A null mat, or one with no read pointer, gives a default material. Otherwise the new
			// native object is copy-constructed from mat's read pointer.
			if( null == mat || null == mat.m_cptr )
				ptr=ptr->Construct();
			else
				ptr=ptr->Construct(mat.m_cptr);
		}
		bConstructed=true;
	}
	finally
	{
		if( !bConstructed )
			libcpp.OperatorDelete((void*)ptr);
	}
	m_ptr=ptr;
	m_cptr=ptr;
	
	}
 public unsafe MArMaterial(  )
 {
	m_bDoDelete=true;
	CArMaterial* ptr=(CArMaterial*)libcpp.OperatorNew((uint)sizeof(CArMaterial));
	bool bConstructed=false;
	try
	{
		if( null!=ptr )
			ptr=ptr->Construct();
		bConstructed=true;
	}
	finally
	{
		if( !bConstructed )
			libcpp.OperatorDelete((void*)ptr);
	}
	m_ptr=m_cptr=ptr;
	// Of the constructors here, only this one sets the preview scale to .508 after construction,
	// and it skips this when allocation returned null.
	if( null!=ptr )
		ptr->m_fPreviewScale=.508F;
	
 }
 
/// <summary>
/// Leaves both pointers null, so a later SetNativePointers call can bind them.
/// </summary>
protected MArMaterial(System.ValueType s)
{
	unsafe
	{
	m_ptr=null;
	m_cptr=null;
	}
}
/// <summary>
/// Read-only, non-owning view: m_ptr stays null, so every mutator throws ConstException, and the
/// delete flag is false.
/// </summary>
internal unsafe  MArMaterial( CArMaterial* ptr, object owner )
	{
		m_cptr=ptr;
		m_ptr=null;
		m_bDoDelete=false;
		m_pOwnerObject=owner;
	}
	
internal unsafe  MArMaterial( CArMaterial* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete )
	{
		m_bDoDelete=handleDelete;
		m_ptr=ptr;
		m_cptr=ptr;
		m_pOwnerObject=null;
	}
	
internal unsafe  MArMaterial( CArMaterial* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner )
	{
		m_bDoDelete=handleDelete;
		m_ptr=ptr;
		m_cptr=ptr;
		m_pOwnerObject=owner;
	}
	
	
	/// <summary>
	/// Clears only the delete flag and leaves both pointers in place.
	/// </summary>
	internal virtual void ReleaseOwnership()
	{
		this.m_bDoDelete=false;
	}
	
	internal unsafe void SetPointers( CArMaterial* cptr, CArMaterial* ptr)
	{
		this.m_cptr=cptr;
		this.m_ptr=ptr;
	}
	
protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on)
{
	this.m_bDoDelete=on;
}
	
[return: MarshalAs(UnmanagedType.U1)]
protected unsafe bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly)
 {
    	// Binds only once: it succeeds only when both pointers are null and ptr is non-zero, and
    	// with bConstOnly true it sets only m_cptr.
    	if( (null==m_cptr) && (null==m_ptr) && (ptr!=IntPtr.Zero) )
	{
    		m_cptr =(CArMaterial*)ptr.ToPointer();
		if( !bConstOnly )
			m_ptr =(CArMaterial*)ptr.ToPointer();
		return true;
	}
	return false;
 }
	
protected void SetOwnerReference(object owner)
{
	this.m_pOwnerObject=owner;
}
	
public unsafe IntPtr InternalPointer
{
	get
	{
	    	// Exposes the read pointer, so it is non-zero for read-only wrappers as well.
	    	return new IntPtr(m_cptr); 
	}
}
 
public static unsafe MArMaterial WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
{
	if(ptr==IntPtr.Zero)
		return null;
	else if( isConst )
	    	return new MArMaterial((CArMaterial*)ptr.ToPointer(),null);
	else	
	    	return new MArMaterial((CArMaterial*)ptr.ToPointer(),doDelete,null);
}
/// <summary>
/// Forwards to the three-argument overload with false as the third argument.
/// </summary>
public unsafe int SetImage(int iIndex,string sName)
{
		
	if( null==m_ptr )
		throw new MIROZO.ConstException("MArMaterial","SetImage");
	return this.SetImage(iIndex,sName,false);
}
public enum ArHighlightType
{
	/// <summary>
	/// kPlastic and kWhite share 0, so kMetallic is 1 and kCustom is 2.
	/// </summary>
	kPlastic = 0,

	kWhite = 0,

	kMetallic,

	// Custom color 
	kCustom
}

public enum kBumpType
{
	kSandpaper, 
	kRubble,
	kWrinkled, 
	kMarbled, 
	kPyramid
}

public enum kEditorTemplate
{
	kTemplateNone=0,
	kTemplateMetal=1,
	kTemplateGlass=2,
	kTemplateTextured=3,
	kTemplateClear=4,
	kTemplateFlat=5,
	kTemplatePlastic=6,
	kTemplateGlossy=7,
	kTemplateTextureSet=8,

	kTemplateMarble=100,
	kTemplateGranite=101
}

public enum kMapping
{
	kMaxImages=4
}
public enum kNodeType
{
	kMarble=0,
	kGranite,
	kWood,
	kTile,
	kMask,
	kBlend,
	kClearFinish,
	kAngularBlend,
	/// <summary>
	/// Numbering runs from 0 for kMarble to 7 for kAngularBlend and then jumps to 11.
	/// </summary>
	kFractal=11
}

public enum kPreviewGeometry
{
	kSphere,
	kCube,
	kHorizontalSlab
}
		
public enum kPtrPos
{

	kPtrRoot,
	kPtrParent,
	kPtrFirstChild,
	kPtrSecondChild
};

public enum kReflectiveShader
{
	kBalanced = 0,
	kGlossy,
	kNoLightSourceReflections,
	kNoLightSourceReflectionOrHighlights,
	kNoHighlights,
	kMonteCarlo
}
public unsafe int NodeType 
{ 
    // Reads through m_cptr, so this also works on a read-only wrapper.
    get {  return m_cptr->NodeType(); }
}
public unsafe void CreateNode(int iType)
{
    CArMaterial* ptr=m_ptr;
	if( null==ptr )
		throw new MIROZO.ConstException("MArMaterial","CreateNode");
    	ptr->CreateNode(iType);	
}
public unsafe void CollapseNode()
{
    CArMaterial* ptr=m_ptr;
	if( null==ptr )
		throw new MIROZO.ConstException("MArMaterial","CollapseNode");
    	ptr->CollapseNode();
}
public unsafe int Prune(int iChild)
{
    CArMaterial* ptr=m_ptr;
	if( null==ptr )
		throw new MIROZO.ConstException("MArMaterial","Prune");
    	return ptr->Prune(iChild);
}
/// <summary>
/// A null pArMat is forwarded as a null pointer; otherwise its writable pointer is passed, and that
/// pointer is null for a read-only wrapper.
/// </summary>
public unsafe int Replace(MArMaterial pArMat)
{
    CArMaterial* ptr=m_ptr;
	if( null==ptr )
		throw new MIROZO.ConstException("MArMaterial","Replace");
    	return ptr->Replace(( null==pArMat ) ? null : pArMat.m_ptr);
}
public unsafe int MatchSibling(int iIndex)
{
    CArMaterial* ptr=m_ptr;
	if( null==ptr )
		throw new MIROZO.ConstException("MArMaterial","MatchSibling");
    	return ptr->MatchSibling(iIndex);
}

public unsafe int Read(MArXmlReader pReader, MArXmlNode pParent)
{
    CArMaterial* ptr=m_ptr; 
	if( null==ptr )
		throw new MIROZO.ConstException("MArMaterial","Read");
	// A null reader returns 0 without calling native code, and a null parent is passed as a null
	// pointer. ReadI, ReadLeaf and ReadNode below follow the same pattern.
	return null==pReader ? 0 : ptr->Read(pReader.m_ptr, (null==pParent) ? null : pParent.m_ptr );
}
public unsafe int ReadI(MArXmlReader pReader, MArXmlNode pParent)
{
    CArMaterial* ptr=m_ptr; 
	if( null==ptr )
		throw new MIROZO.ConstException("MArMaterial","ReadI");
	return null==pReader ? 0 : ptr->ReadI(pReader.m_ptr, (null==pParent) ? null : pParent.m_ptr  ); 
}
public unsafe int ReadLeaf(MArXmlReader pReader, MArXmlNode pParent)
{
    CArMaterial* ptr=m_ptr; 
	if( null==ptr )
		throw new MIROZO.ConstException("MArMaterial","ReadLeaf");
	return null==pReader ? 0 : ptr->ReadLeaf(pReader.m_ptr, (null==pParent) ? null : pParent.m_ptr  ); 
}

public unsafe int ReadNode(MArXmlReader pReader, MArXmlNode pParent)
{
    CArMaterial* ptr=m_ptr; 
	if( null==ptr )
		throw new MIROZO.ConstException("MArMaterial","ReadNode");
	return null==pReader ? 0 : ptr->ReadNode(pReader.m_ptr, (null==pParent) ? null : pParent.m_ptr  );
}

public unsafe int Write(MArXmlWriter pWriter, [MarshalAs(UnmanagedType.U1)] bool bRoot)
{
    CArMaterial* ptr=m_ptr; 
	if( null==ptr )
		throw new MIROZO.ConstException("MArMaterial","Write");
	// A null writer returns 0, and bRoot is passed as 1 or 0.
	return null==pWriter ? 0 : ptr->Write(pWriter.m_ptr,bRoot ? 1 : 0); 
}

public unsafe int WriteLeaf(MArXmlWriter pWriter)
{
    CArMaterial* ptr=m_ptr; 
	if( null==ptr )
		throw new MIROZO.ConstException("MArMaterial","WriteLeaf");
	return null==pWriter ? 0 : ptr->WriteLeaf(pWriter.m_ptr  ); 
}

public unsafe int WriteNode(MArXmlWriter pWriter)
{
    CArMaterial* ptr=m_ptr; 
	if( null==ptr )
		throw new MIROZO.ConstException("MArMaterial","WriteNode");
	return null==pWriter ? 0 : ptr->WriteNode(pWriter.m_ptr  );
}

public unsafe void SetThumbnail(ref IntPtr ptr, int iLength)
{
	if( null==m_ptr )
		throw new MIROZO.ConstException("MArMaterial","SetThumbnail");
	m_ptr->SetThumbnail((void*)ptr,iLength);
}

public unsafe Bitmap ThumbnailBitmap()
{
	if( null==m_ptr )
		throw new MIROZO.ConstException("MArMaterial","ThumbnailStream");
	MemoryStream stream=ThumbnailStream();
	// Returns null when ThumbnailStream gives no stream. Otherwise the stream is decoded with
	// Image.FromStream and cast to Bitmap.
	return ( null!=stream ) ? (Bitmap)Image.FromStream(stream) : null;
}


public unsafe int ThumbnailSize {
	// Reads the field directly through m_cptr with no null check, so the wrapper must be bound
	// first.
	get {return m_cptr->m_iThumbnailSize;}
}

[return: MarshalAs(UnmanagedType.U1)]
public unsafe bool GenThumbnail( int iPasses )
{
    CArMaterial* ptr=m_ptr; 
	if( null==ptr )
		throw new MIROZO.ConstException("MArMaterial","GenThumbnail");
	// Returns true only when PrepareThumbnail returns a positive count, and false for 0 or a
	// negative result. The parameterless overload below uses 4 passes.
	return 0<ptr->PrepareThumbnail(iPasses); 
}
[return: MarshalAs(UnmanagedType.U1)]
public unsafe bool GenThumbnail( )
{
    CArMaterial* ptr=m_ptr; 
	if( null==ptr )
		throw new MIROZO.ConstException("MArMaterial","GenThumbnail");
	return 0<ptr->PrepareThumbnail(4); 
}
		
public unsafe int SetMaterialTreePtr( uint iLevel, uint iPath )
	{
    		CArMaterial* ptr=m_ptr; 
		if( null==ptr )
			throw new MIROZO.ConstException("MArMaterial","SetMaterialTreePtr");
		return ptr->SetMaterialTreePtr((uint)iLevel, (uint)iPath);
	}

public unsafe  int SetMaterialTreePtr( kPtrPos kWhere )
	{
    		CArMaterial* ptr=m_ptr; 
		if( null==ptr )
			throw new MIROZO.ConstException("MArMaterial","SetMaterialTreePtr");
		// kPtrPos values are cast straight to the native PtrPos, so the two enums must keep the
		// same numbering.
		return ptr->SetMaterialTreePtr((CArMaterial.PtrPos)kWhere);
	}

public unsafe uint PtrPath {
    get {
        return m_cptr->m_uPath;
    }
}
public unsafe uint PtrLevel {
    get {
        return m_cptr->m_uLevel;
    }
}

public unsafe int PreviewGeometry
{
 	get{  return m_cptr->m_iGeometry; }
	set{ 	
    		CArMaterial* ptr=m_ptr; 
		if( null==ptr )
			throw new MIROZO.ConstException("MArMaterial","setPreviewGeometry");
		ptr->m_iGeometry=value; 
		}
}

public unsafe float PreviewScale
{
 	get{  return m_cptr->m_fPreviewScale; }
	set{ 	
    		CArMaterial* ptr=m_ptr; 
		if( null==ptr )
			throw new MIROZO.ConstException("MArMaterial","setPreviewScale");
		ptr->m_fPreviewScale=value; 
		}
}

public unsafe int Template
{
 	get{  return m_cptr->m_iTemplate; }
	set{ 	
    		CArMaterial* ptr=m_ptr; 
		if( null==ptr )
			throw new MIROZO.ConstException("MArMaterial","setTemplate");
		ptr->m_iTemplate=value; 
		}
}
		
public unsafe bool IsRootMaterial
{
	[return: MarshalAs(UnmanagedType.U1)]
 	get{ 	CArMaterial* cptr=m_cptr;
		// True when level and path are equal, for example level 0 with path 0; level 1 with path 0
		// gives false.
		return cptr->m_uLevel==cptr->m_uPath; 
	}
}

public unsafe int Type 
{
 	get{  return m_cptr->GetNodeType(); }
	set{ 	
    		CArMaterial* ptr=m_ptr; 
		if( null==ptr )
			throw new MIROZO.ConstException("MArMaterial","SetType");
		// The setter passes 1 as the second argument to SetNodeType, and the getter reads through
		// m_cptr with no null check.
		ptr->SetNodeType(value,1);
		}
}

public unsafe string ToXMLString([MarshalAs(UnmanagedType.U1)] bool bIncludeHeader)
{
	string sXml=string.Empty;
	char* pXml;
	// This reads through m_cptr, so it also works on a read-only wrapper. The native string is
	// malloc-allocated and returned for the caller to free.
	pXml= ArNative.unmgdToXMLString(this.m_cptr,bIncludeHeader);
	if( null!=pXml && 0!=*pXml)
	{
		sXml=new string(pXml);
		libc.free((void*)pXml);	// careful!
	}
	return sXml;
}

public string ToXMLString()
{
	return this.ToXMLString(true);
}

  protected virtual void Dispose( [MarshalAs(UnmanagedType.U1)] bool disposing )
  {
    if( disposing ) {
		this.unmgdFree( );
    }
    else {
			this.unmgdFinalize( );
    }
  }

  public void Dispose()
  {
    this.Dispose(true);
    // Finalization is skipped once the wrapper has been disposed explicitly.
    GC.SuppressFinalize(this);
  }
}

}
