/*
 * Declares option enums for renderer kind, bake output and which objects to combine, plus a
 * progress callback taking a message and a float.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core{
	public enum MB_RenderType{ meshRenderer, skinnedMeshRenderer }
	public enum MB_OutputOptions{bakeIntoPrefab, bakeMeshsInPlace, bakeTextureAtlasesOnly, bakeIntoSceneObject}
	public enum MB_ObjsToCombineTypes{prefabOnly, sceneObjOnly, dontCare}
	public delegate void ProgressUpdateDelegate(string msg, float progress);
}
