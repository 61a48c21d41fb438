/*
 * Builds and removes the 3D base scene shown behind the menus, and sets up the menu panels over
 * it. createProto runs once: it caches template objects and materials, then hides the templates.
 * createPole clones those templates for one base record, places buildings and obstacles at their
 * stored positions, queues shadow objects, and merges most clones through combineObject. dropPole
 * destroys everything createPole built and clears poleReady, so the next base can be built. Each
 * create* menu method looks up its panel while the menu root is active and then hides it; each
 * show* method shows its panel and records the open menu in stateMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public partial class TalbeVan : MonoBehaviour {
	//************************
	void createPole(int np, int nomBase)
	{
		// Holds the ground clone; when np is 0 it is read again at the end to fetch the ground
		// materials.
		GameObject go;
		// Clones are grouped for merging: a for buildings and most obstacles, a1 for trees, a2 for
		// blocks and fences. n, n1 and n2 count the filled slots, and only a and a1 are later
		// passed to combineObject.
		GameObject[] a = new GameObject[400];
		GameObject[] a1 = new GameObject[400];
		GameObject[] a2 = new GameObject[403];
		int n = 0, n1 = 0, n2 = 0;
		Transform tShadow = null;

		// Once a pole is built it stays until dropPole clears poleReady, so a second call does
		// nothing, even for another nomBase.
		if (poleReady)
			return;
		// idBase 0 marks an empty slot: nothing is built and the name and hidden texts keep their
		// old values.
		if (bases [nomBase].idBase == 0)
			return;

		menuBasesNameBaseText.text = bases [nomBase].name;
		if (bases [nomBase].fHidden != 0)
			menuBasesButtonHiddenText.text = constString [55];
		else
			menuBasesButtonHiddenText.text = constString [56];
		
		// Root that parents every clone, so dropPole can remove the whole scene with one Destroy.
		// It stays inactive while being filled.
		pole = new GameObject ();
		pole.name = "pole";
		pole.SetActive (false);
		poleReady = true;

		// Shadow list restarts here; each obstacle that has a shadow part appends to GOShadow
		// below.
		kolGOShadow = 0;

		// tip 1 to 3 take their ground from proPole[np, tip-1]. tip 4 uses the else branch, which
		// reuses the proBaseU scene object instead of cloning.
		if (bases [nomBase].tip != 4) {
			go = Instantiate (proPole [np, bases [nomBase].tip - 1], Vector3.zero, Quaternion.identity);
			go.transform.SetParent (pole.transform, false);

			// Shadow texture scale equals 4/(tip+1): tip 1 gives 2, tip 2 gives 4/3 and tip 3
			// gives 1.
			switch (bases [nomBase].tip - 1) {
			case 0:
				go.transform.Find ("PoleShadowAll").GetComponent<MeshRenderer>().material.SetTextureScale("_MainTex", new Vector2 (2.0f, 2.0f));
				break;
			case 1:
				go.transform.Find ("PoleShadowAll").GetComponent<MeshRenderer>().material.SetTextureScale("_MainTex", new Vector2 (4.0f/3.0f, 4.0f/3.0f));
				break;
			case 2:
				go.transform.Find ("PoleShadowAll").GetComponent<MeshRenderer>().material.SetTextureScale("_MainTex", new Vector2 (1.0f, 1.0f));
				break;
			default:
				break;
			}

			//Здания
			for (int i = 0; i < bases [nomBase].countBuildings; i++) {
				bases [nomBase].buildings [i].cs = 0;
				if (bases [nomBase].buildings [i].ready == 0) {
					// The low seven bits select prototype 0 to 7. An out-of-range value resets the
					// whole tip to 0, which also clears bit 0x80, so the doors below are kept.
					if ((bases [nomBase].buildings [i].tip & 0x7F) > 7)
						bases [nomBase].buildings [i].tip = 0;
					a [n] = Instantiate (proBuild [np, bases [nomBase].buildings [i].tip&0x7F], Vector3.zero, Quaternion.identity);
				} else {
					// Entries with ready non-zero use proDom0 instead of a typed prototype and get
					// no door references.
					a [n] = Instantiate (proDom0 [np], Vector3.zero, Quaternion.identity);
				}
				// Buildings are named by index i, while buildings2 clones below are named 100+i.
				a [n].name = "" + i;
				a [n].transform.SetParent (pole.transform, false);
				// Stored positions are in hundredths of a unit, e.g. posX 1250 gives x 12.5; y is
				// always 0.
				a [n].transform.position = new Vector3 (bases [nomBase].buildings [i].posX / 100.0f, 0, bases [nomBase].buildings [i].posZ / 100.0f);
				// posRY counts 5-degree steps: posRY 18 turns the clone 90 degrees.
				a [n].transform.Rotate (0, 5*bases [nomBase].buildings [i].posRY, 0);
				bases [nomBase].buildings [i].GO = a [n];

				// Obstacle children are looked up only for np 0; with np 1 the obstacle fields
				// keep their previous values.
				if (np == 0) { //Только на первой сцене
					bases [nomBase].buildings [i].obstacleAll = bases [nomBase].buildings [i].GO.transform.Find ("All").gameObject;
					bases [nomBase].buildings [i].obstacleTank = bases [nomBase].buildings [i].GO.transform.Find ("Tank").gameObject;
				}

				if (bases [nomBase].buildings [i].ready == 0) {
					bases [nomBase].buildings [i].doorL = bases [nomBase].buildings [i].GO.transform.Find ("DoorL").gameObject;
					bases [nomBase].buildings [i].doorR = bases [nomBase].buildings [i].GO.transform.Find ("DoorR").gameObject;
					// A tip above 127 has bit 0x80 set; the doors are destroyed right after being
					// found.
					if(bases [nomBase].buildings [i].tip > 127) {
						Destroy (bases [nomBase].buildings [i].doorL);
						Destroy (bases [nomBase].buildings [i].doorR);
					}
				}

				n++;
			}


			//Деревья и другие препятствия
			for (int i = 0; i < bases [nomBase].countBuildings2; i++) {
				// tip indexes proBuild directly, so these case values must stay aligned with the
				// table order filled in createProto.
				switch (bases [nomBase].buildings2 [i].tip) {
				case 8: //Блок
					a2 [n2] = Instantiate (proBuild[np, bases[nomBase].buildings2[i].tip], Vector3.zero, Quaternion.identity);
					// The block at index 0 is named "0"; every other block is named 100+i.
					if (i > 0) {
						a2 [n2].name = "" + (100 + i);
					} else {
						a2 [n2].name = "0";
					}
					a2 [n2].transform.SetParent (pole.transform, false);
					a2 [n2].transform.position = new Vector3 (bases [nomBase].buildings2 [i].posX / 100.0f, 0, bases [nomBase].buildings2 [i].posZ / 100.0f);
					// With np 0 the block's own transform is queued as its shadow and n2 advances.
					// With np 1 n2 does not advance, so the next a2 clone takes the same slot.
					if (np == 0) {
						a2 [n2].GetComponent<MeshRenderer>().material.SetFloat ("_light", 0.24f);
						tShadow = a2[n2].transform;
						n2++;
					} else {
						a2 [n2].GetComponent<MeshRenderer>().material.SetFloat ("_light", 0.0f);
					}
					break;
				case 9: //Дерево 1
				case 10: //Дерево 2
				case 11: //Дерево 3
				case 12: //Дерево 4
				case 13: //Дерево 5
				case 14: //Дерево 6
					// Trees go to a1, so they merge separately from a; each is turned 45 degrees
					// before placement.
					a1 [n1] = Instantiate (proBuild[np, bases[nomBase].buildings2[i].tip], Vector3.zero, Quaternion.identity);
					a1 [n1].transform.Rotate (0, 45.0f, 0);
					a1 [n1].name = "" + (100 + i);
					a1 [n1].transform.SetParent (pole.transform, false);
					a1 [n1].transform.position = new Vector3 (bases [nomBase].buildings2 [i].posX / 100.0f, 0, bases [nomBase].buildings2 [i].posZ / 100.0f);
					// Find returns null when the clone has no ShadowAll child; then nothing is
					// queued at the end of this iteration.
					tShadow = a1 [n1].transform.Find("ShadowAll");
					if (np == 0) { //Только на первой сцене
						bases [nomBase].buildings2 [i].obstacleAll = a1 [n1].transform.Find ("All").gameObject;
						bases [nomBase].buildings2 [i].obstacleTank = a1 [n1].transform.Find ("Tank").gameObject;
					}
					n1++;
					break;
				case 19: //Забор "Г"
				case 20: //Забор ответвлением
				case 23: //Забор "Г"
				case 24: //Забор ответвлением
					// Fence pieces go to a2, which is not passed to combineObject, so each keeps
					// its own renderer.
					a2 [n2] = Instantiate (proBuild[np, bases[nomBase].buildings2[i].tip], Vector3.zero, Quaternion.identity);
					a2 [n2].name = "" + (100 + i);
					a2 [n2].transform.SetParent (pole.transform, false);
					a2 [n2].transform.position = new Vector3 (bases [nomBase].buildings2 [i].posX / 100.0f, 0, bases [nomBase].buildings2 [i].posZ / 100.0f);
					tShadow = a2[n2].transform.Find("ShadowAll");
					if (np == 0) { //Только на первой сцене
						bases [nomBase].buildings2 [i].obstacleAll = a2[n2].transform.Find ("All").gameObject;
						bases [nomBase].buildings2 [i].obstacleTank = a2[n2].transform.Find ("Tank").gameObject;
					}
					n2++;
					break;
				case 18: //Горящая мобильная вышка
					a [n] = Instantiate (proBuild [np, bases [nomBase].buildings2 [i].tip], Vector3.zero, Quaternion.identity);
					a [n].name = "" + (100 + i);
					a [n].transform.SetParent (pole.transform, false);
					a [n].transform.position = new Vector3 (bases [nomBase].buildings2 [i].posX / 100.0f, 0, bases [nomBase].buildings2 [i].posZ / 100.0f);
					// Each fire gets a random start delay: rnd.Next(0, 200) yields 0 to 199, e.g.
					// 137 gives 1.37 s.
					a [n].transform.Find ("FireMobile").gameObject.GetComponent<ParticleSystem> ().startDelay = rnd.Next (0, 200) / 100.0f;
					if (np == 0) { //Только на первой сцене
						bases [nomBase].buildings2 [i].obstacleAll = a [n].transform.Find ("All").gameObject;
						bases [nomBase].buildings2 [i].obstacleTank = a [n].transform.Find ("Tank").gameObject;
					}
					n++;
					break;
				case 21: //Строящийся единственый объект
					a [n] = Instantiate (proBuild [np, bases [nomBase].buildings2 [i].tip], Vector3.zero, Quaternion.identity);
					a [n].name = "" + (100 + i);
					a [n].transform.SetParent (pole.transform, false);
					a [n].transform.position = new Vector3 (bases [nomBase].buildings2 [i].posX / 100.0f, 0, bases [nomBase].buildings2 [i].posZ / 100.0f);
					// Like buildings, this object keeps its GameObject in the base record so it
					// can be reached later.
					bases [nomBase].buildings2 [i].GO = a [n];
					tShadow = a [n].transform.Find("ShadowAll");
					if (np == 0) { //Только на первой сцене
						bases [nomBase].buildings2 [i].obstacleAll = a[n].transform.Find ("All").gameObject;
						bases [nomBase].buildings2 [i].obstacleTank = a[n].transform.Find ("Tank").gameObject;
					}
					n++;
					break;
				default: //Все остальные препятствия
					a [n] = Instantiate (proBuild[np, bases[nomBase].buildings2[i].tip], Vector3.zero, Quaternion.identity);
					a [n].name = "" + (100 + i);
					a [n].transform.SetParent (pole.transform, false);
					a [n].transform.position = new Vector3 (bases [nomBase].buildings2 [i].posX / 100.0f, 0, bases [nomBase].buildings2 [i].posZ / 100.0f);
					tShadow = a [n].transform.Find("ShadowAll");
					if (np == 0) { //Только на первой сцене
						bases [nomBase].buildings2 [i].obstacleAll = a[n].transform.Find ("All").gameObject;
						bases [nomBase].buildings2 [i].obstacleTank = a[n].transform.Find ("Tank").gameObject;
					}
					n++;
					break;
				}
				// tShadow is cleared after each use, so a case that sets nothing cannot queue the
				// previous entry twice.
				if (tShadow != null) {
					GOShadow [kolGOShadow++] = tShadow.gameObject;
					tShadow = null;
				}
			}

			// The return values are discarded; the merged objects stay reachable as children of
			// pole. With 0 or 1 element, nothing is merged.
			combineObject (a, n, false);
			combineObject (a1, n1, false);
			
			pole.SetActive (true);
			// The shadow camera's orthographic size comes from baseSize indexed by tip-1, the same
			// index used for proPole.
			camShadow.GetComponent<Camera>().orthographicSize = baseSize[bases[nomBase].tip - 1];
			camShadow.SetActive (true);
			fCamShadow = 3;
			if (np == 0) {
				// Material handles are taken only for np 0. matA3 is skipped when the base has no
				// trees.
				matA1 = go.transform.Find ("Pole").gameObject.GetComponent<MeshRenderer> ().material;
				matZabor = go.transform.Find ("Zabor").gameObject.GetComponent<MeshRenderer> ().material;
				matDesert = go.transform.Find ("Desert").gameObject.GetComponent<MeshRenderer> ().material;
				if (a1 [0] != null)
					matA3 = a1 [0].GetComponent<MeshRenderer> ().material;
				// a[0] is read after the merge; that still works because combineObject destroys
				// its renderer, and Destroy takes effect only at the end of the frame.
				matA4 = a [0].GetComponent<MeshRenderer> ().material;
			}
		} else { //Пещера
			// The cave base clones nothing, so no shadows are queued and nothing is merged. pole
			// is still created and activated, so dropPole and poleReady work the same way.
			proBaseU.SetActive (true);
			matA1 = proBaseU.transform.Find ("Pole").gameObject.GetComponent<MeshRenderer> ().material;
			matA3 = proBaseU.transform.Find ("Object001").gameObject.GetComponent<MeshRenderer> ().material;
			matA4 = proBaseU.transform.Find ("Capsule001").gameObject.GetComponent<MeshRenderer> ().material;
			matZabor = null;
			pole.SetActive (true);
			// The cave colliders are switched on here; dropPole only deactivates proBaseU.
			proBaseU.transform.Find ("Box001").gameObject.GetComponent<MeshCollider> ().enabled = true;
			proBaseU.transform.Find ("Capsule001").gameObject.GetComponent<MeshCollider> ().enabled = true;
		}
	}
	//************************
	GameObject combineObject(GameObject[] b, int n, bool fDestroy)
	{
		// Merges the meshes of b[0..n-1] into new children of pole, in chunks of at most 65000
		// vertices, under Unity's 65535-vertex limit for 16-bit indices. Example: for meshes of
		// 30000, 30000 and 10000 vertices, index 2 would raise the total to 70000. Meshes 0 and 1
		// are flushed into one object, and the tail then merges mesh 2 into a second object. Only
		// the last object is returned.
		int k = 0;
		int vertices = 0;
		int tris = 0;
		int norms = 0;
		int uv1s = 0;
		int uv2s = 0;

		// With fewer than two objects this returns null and leaves them untouched, so a lone clone
		// keeps its own renderer.
		if (n <= 1) //Недостаточно объектов для объединения
			return null;
		
		MeshFilter[] meshFilters = new MeshFilter[n];
		for (int i = 0; i < n; i++)
			meshFilters [i] = (MeshFilter)b [i].GetComponent ("MeshFilter");

		// Every chunk uses the material of the first object, so all meshes in b are drawn with
		// that one material.
		Material m = b [0].GetComponent<MeshRenderer> ().material;

		//****************
		int iOld = 0;
		int iOld1 = 0;
		for (int i = 0; i < n; i++) {
			if (vertices + meshFilters [i].mesh.vertices.Length > 65000) {
				// Only the start of the chunk begun here is kept; the tail after the loop
				// combines from this index to n, so the final chunk always gets its own object.
				iOld1 = i;
				GameObject targetGO = new GameObject ();
				targetGO.transform.SetParent (pole.transform, false);
				targetGO.AddComponent (typeof(MeshRenderer));
				targetGO.AddComponent (typeof(MeshFilter));
				targetGO.GetComponent<MeshRenderer> ().material = m;
				MeshFilter filter = (MeshFilter)targetGO.GetComponent ("MeshFilter");

				// Chunk size equals i - iOld, the number of meshes since the previous flush; it is
				// zero only when the first mesh alone has more than 65000 vertices, since otherwise
				// the check can only trip after at least one mesh has been added.
				CombineInstance[] combine = new CombineInstance[i - iOld];
				k = 0;
				while (iOld < i) {
					// Meshes are baked with their world matrices. The target sits at pole's
					// origin, so the result lines up only while pole keeps an identity transform,
					// as createPole creates it.
					combine [k].mesh = meshFilters [iOld].sharedMesh;
					combine [k].transform = meshFilters [iOld].transform.localToWorldMatrix;
					// When fDestroy is false, only the MeshFilter and renderer go, so each source
					// object and its children (such as the All and Tank obstacles) stay in place.
					Destroy (meshFilters [iOld]);
					if (fDestroy)
						Destroy (b [iOld]);
					else
						Destroy (b [iOld].GetComponent<MeshRenderer> ());
					iOld++;
					k++;
				}
				// mergeSubMeshes true yields a single submesh, which matches the single material
				// set above; useMatrices true applies the world matrices.
				filter.mesh.CombineMeshes (combine, true, true);

				iOld = i;
				vertices = 0;
				tris = 0;
				norms = 0;
				uv1s = 0;
				uv2s = 0;
			}
			// Only the vertex total decides where a chunk ends.
			vertices += meshFilters [i].mesh.vertices.Length;
			tris += meshFilters [i].mesh.triangles.Length;
			norms += meshFilters [i].mesh.normals.Length;
			uv1s += meshFilters [i].mesh.uv.Length;
			uv2s += meshFilters [i].mesh.uv2.Length;
		}
		//****************
		GameObject targetGO1 = new GameObject ();
		targetGO1.transform.SetParent (pole.transform, false);
		targetGO1.AddComponent (typeof(MeshRenderer));
		targetGO1.AddComponent (typeof(MeshFilter));
		targetGO1.GetComponent<MeshRenderer> ().material = m;
		MeshFilter filter1 = (MeshFilter)targetGO1.GetComponent ("MeshFilter");

		// The tail runs from the start of the last chunk (0 if no flush happened) to n, so every
		// input mesh ends up in exactly one chunk.
		CombineInstance[] combine1 = new CombineInstance[n - iOld1];
		k = 0;
		while (iOld1 < n) {
			combine1 [k].mesh = meshFilters [iOld1].sharedMesh;
			combine1 [k].transform = meshFilters [iOld1].transform.localToWorldMatrix;
			Destroy (meshFilters [iOld1]);
			if (fDestroy)
				Destroy (b [iOld1]);
			else
				Destroy (b [iOld1].GetComponent<MeshRenderer> ());
			iOld1++;
			k++;
		}
		filter1.mesh.CombineMeshes (combine1, true, true);
		return targetGO1;
	}
	//************************
	void dropPole()
	{
		// Destroying pole also removes every clone and merged chunk parented under it.
		Destroy (pole);
		pole = null;
		proBaseU.SetActive (false);
		groundPole = null;
		for (int i = 0; i < countGround; i++) {
			Destroy (groundGO [i]);
			groundGO [i] = null;
		}
		countGround = 0;
		// Smoke has 16 slots, and a non-zero time marks a live one; each live smoke object is
		// destroyed and its slot freed.
		for (int i = 0; i < 16; i++) {
			if (smoke [i].time != 0) {
				Destroy (smoke[i].GO);
				smoke [i].time = 0;
			}
		}
		// Cleared so the next createPole call builds again.
		poleReady = false;

		if (trace2 [0] != null) {
			Destroy (trace2 [0]);
			trace2 [0] = null;
		}
		if (trace2 [1] != null) {
			Destroy (trace2 [1]);
			trace2 [1] = null;
		}
		if (trace2Old != null) {
			Destroy (trace2Old);
			trace2Old = null;
		}

		// With the clones gone, assets they alone referenced are unloaded, and the garbage
		// collector is then run explicitly.
		Resources.UnloadUnusedAssets ();
		GC.Collect ();
	}
	//************************
	void createProto()
	{
		// GameObject.Find only sees active objects, so all lookups happen before the templates are
		// deactivated below; a second call would find nothing.
		GameObject[] go = new GameObject [2];
		go [0] = GameObject.Find ("Proto");
		go [1] = GameObject.Find ("Proto2");

		for(int n=0; n<2; n++) {
			// The index order here defines the tip codes createPole switches on: Proto fills row 0
			// and Proto2 fills row 1, selected by np.
			proBuild [n, 0] = go [n].transform.Find ("Dom5").gameObject;
			proBuild [n, 1] = go [n].transform.Find ("Dom1").gameObject;
			proBuild [n, 2] = go [n].transform.Find ("Dom2").gameObject;
			proBuild [n, 3] = go [n].transform.Find ("Dom3").gameObject;
			proBuild [n, 4] = go [n].transform.Find ("Dom8").gameObject;
			proBuild [n, 5] = go [n].transform.Find ("Dom4").gameObject;
			proBuild [n, 6] = go [n].transform.Find ("Dom6").gameObject;
			proBuild [n, 7] = go [n].transform.Find ("Dom7").gameObject;
			proBuild [n, 8] = go [n].transform.Find ("Dom9").gameObject;
			proBuild [n, 9] = go [n].transform.Find ("Tree1").gameObject;
			proBuild [n, 10] = go [n].transform.Find ("Tree2").gameObject;
			proBuild [n, 11] = go [n].transform.Find ("Tree3").gameObject;
			proBuild [n, 12] = go [n].transform.Find ("Tree4").gameObject;
			proBuild [n, 13] = go [n].transform.Find ("Tree5").gameObject;
			proBuild [n, 14] = go [n].transform.Find ("Tree6").gameObject;
			proBuild [n, 15] = go [n].transform.Find ("Block").gameObject;
			proBuild [n, 16] = go [n].transform.Find ("Block2").gameObject;
			proBuild [n, 17] = go [n].transform.Find ("Block3").gameObject;
			proBuild [n, 18] = go [n].transform.Find ("FireBox").gameObject;
			proBuild [n, 19] = go [n].transform.Find ("KP").gameObject;
			proBuild [n, 20] = go [n].transform.Find ("KP2").gameObject;
			proBuild [n, 21] = go [n].transform.Find ("Stolb").gameObject;
			proBuild [n, 22] = go [n].transform.Find ("Stolb2").gameObject;
			proBuild [n, 23] = go [n].transform.Find ("KP3").gameObject;
			proBuild [n, 24] = go [n].transform.Find ("KP4").gameObject;
			proBuild [n, 25] = go [n].transform.Find ("FireBox2").gameObject;

			proPole [n, 0] = go [n].transform.Find ("pole1").gameObject;
			proPole [n, 1] = go [n].transform.Find ("pole2").gameObject;
			proPole [n, 2] = go [n].transform.Find ("pole3").gameObject;

			proDom0 [n] = go [n].transform.Find ("Dom0").gameObject;
		}

		// Bullet and TreeX templates come only from Proto.
		proBullet = go [0].transform.Find ("Bullet").gameObject;
		for (int n = 0; n < 6; n++)
			proTreeX [n] = go [0].transform.Find ("TreeX" + (n + 1)).gameObject;

		go [0].SetActive (false);
		go [1].SetActive (false);

		proSoldat = GameObject.Find ("soldat_all");
		proTank [0] = GameObject.Find ("Tank1");
		proTank [1] = GameObject.Find ("Tank2");
		proCivil = GameObject.Find ("civil");
		GameObject.Find ("ProtoSoldat").SetActive (false);

		for (int n = 0; n < 2; n++) {
			for (int n1 = 0; n1 < 3; n1++) {
				// Resource names are built from the indexes, e.g. n 1 and n1 2 give "soldat2_3m".
				matSoldier [n, n1] = Resources.Load ("soldat" + (n + 1) + "_" + (n1 + 1) + "m") as Material;
			}
		}
		for (int n = 0; n < 2; n++) {
			for (int n1 = 0; n1 < 2; n1++) {
				// Same naming pattern, e.g. n 0 and n1 1 give "tank1_2m".
				matTank [n, n1] = Resources.Load ("tank" + (n + 1) + "_" + (n1 + 1) + "m") as Material;
			}
		}
		matCivil = Resources.Load ("civil_m") as Material;
		matRedRay = Resources.Load ("RedRay") as Material;
		matBlueRay = Resources.Load ("BlueRay") as Material;
		matBlueRay2 = Resources.Load ("BlueRay2") as Material;
		matFlash1 = Resources.Load ("flash1") as Material;
		matFlash2 = Resources.Load ("flash2") as Material;
		matFlash3 = Resources.Load ("flash3") as Material;
		matFlash4 = Resources.Load ("GroundFlash") as Material;

		rings = GameObject.Find ("rings");
		rings.SetActive (false);
		proSmoke = GameObject.Find ("Smoke");
		proSmoke.SetActive (false);
		proGroundFlash = GameObject.Find ("GroundFlash");
		proGroundFlash.SetActive (false);
		arrows = GameObject.Find ("arrows");
		arrow[0].GO = GameObject.Find ("Arrow000");
		// 299 clones turned n*1.2 degrees, so arrow[0..299] cover 0 to 358.8 degrees in 1.2-degree
		// steps.
		for (int n = 1; n < 300; n++) {
			arrow [n].GO = Instantiate (arrow [0].GO, arrow [0].GO.transform.position, Quaternion.identity);
			arrow [n].GO.transform.Rotate(new Vector3 (0, n*1.2f, 0));
			arrow [n].GO.transform.SetParent (arrows.transform, false);
		}
		arrows.SetActive (false);

		// baseU stays hidden until createPole builds a tip-4 base.
		proBaseU = GameObject.Find ("baseU").gameObject;
		proBaseU.SetActive (false);
	}
	//************************
	void createMenuMain()
	{
		// Lookups happen first because Find skips inactive objects; hiddenMenuMain then hides the
		// menu.
		menu = GameObject.Find ("Menu");
		fonMenu = GameObject.Find ("FonMenu");
		menuMain = GameObject.Find ("MenuMain");
		GameObject.Find ("Nic").GetComponent<Text> ().text = nic;
		GameObject.Find ("Version").GetComponent<Text> ().text = "v " + Application.version;
		menuMainLevelText = GameObject.Find ("Level").GetComponent<Text> ();
		menuMainTimeText = GameObject.Find ("Time").GetComponent<Text> ();
		hiddenMenuMain ();
	}
	//************************
	void showMenuMain()
	{
		menuMain.SetActive (true);
		fonMenu.SetActive (true);
		menu.SetActive (true);
		// stateMenu 1 marks the main menu; battle uses 3 and bases uses 2.
		stateMenu = 1;
		// The time text is refreshed only when timeGame is positive; e.g. 7500 passes 100 to
		// strTime.
		if(timeGame > 0)
			menuMainTimeText.text = strTime (timeGame/75);
	}
	//************************
	void hiddenMenuMain()
	{
		menu.SetActive (false);
		menuMain.SetActive (false);
	}
	//************************
	void createMenuBases()
	{
		// The menu root is activated first so Find can reach its children; hiddenMenuBases hides
		// it again.
		menu.SetActive (true);
		menuBases = GameObject.Find ("MenuBases");
		menuBasesNameBaseText = GameObject.Find ("NameBase").GetComponent<Text> ();
		// One 768x768 texture is shared by all four base buttons; drawBasesIcon paints one 384x384
		// quadrant per base.
		mapTexture = new Texture2D(768, 768);
		for(int n=0; n<4; n++) {
			basesIcon [n] = GameObject.Find ("ButtonBase"+(n+1)).GetComponent<RawImage> ();
			basesIcon [n].texture = mapTexture;
			hiddenBasesIcon [n] = GameObject.Find ("ButtonBase" + (n + 1)).transform.Find ("Hidden").gameObject;
		}
		menuBasesButtonHiddenText = GameObject.Find ("ButtonHiddenText").GetComponent<Text> ();
		hiddenMenuBases ();
	}
	//************************
	void showMenuBases()
	{
		// If the selected slot is empty, the first occupied slot among 0 to 3 is selected.
		if (bases [nomBase].idBase == 0) {
			nomBase = 0;
			while (nomBase < 4) {
				if (bases [nomBase].idBase != 0)
					break;
				nomBase++;
			}
		}
		setCamMenuBase ();
		// np 1 clones the Proto2 templates and skips the obstacle lookups.
		createPole (1, nomBase);
		menuBases.SetActive (true);
		// Unlike the other show methods, this one turns fonMenu off.
		fonMenu.SetActive (false);
		menu.SetActive (true);
		stateMenu = 2;
	}
	//************************
	void drawBasesIcon()
	{
		for (int n = 0; n < 4; n++) {
			// Quadrant origin is (384*(n%2), 384*(n/2)), e.g. n 3 gives (384, 384). It is first
			// cleared with the background tile from (384, 0).
			mapTexture.SetPixels (384 * (n % 2), 384 * (n / 2), 384, 384, mapTextureFrom.GetPixels (384, 0, 384, 384));
			if (n == nomBase)
				basesIcon [n].color = Color.white;
			else
				basesIcon [n].color = new Color (0.65f, 0.65f, 0.65f, 1.0f);
			if (bases [n].idBase != 0) {
				switch (bases [n].tip) {
				case 1: //Маленькая
					// The base outline is centred in the quadrant: size 192 at offset 96, 288 at
					// 48, 384 at 0.
					mapTexture.SetPixels (384 * (n % 2) + 96, 384 * (n / 2) + 96, 192, 192, mapTextureFrom.GetPixels (0, 64, 192, 192));
					break;
				case 2: //Средняя
					mapTexture.SetPixels (384 * (n % 2) + 48, 384 * (n / 2) + 48, 288, 288, mapTextureFrom.GetPixels (0, 64, 288, 288));
					break;
				case 3: //Большая
					mapTexture.SetPixels (384 * (n % 2), 384 * (n / 2), 384, 384, mapTextureFrom.GetPixels (0, 64, 384, 384));
					break;
				default:
					break;
				}
				for (int n1 = 0; n1 < bases [n].countBuildings; n1++) {
					if (bases [n].buildings [n1].ready == 0) { //Здание
						// Each 32x32 icon is centred and mirrored from the position, e.g. posX 900
						// gives 900*3.84/180 = 19.2, truncated to 19, so x = 176-19 = 157. The
						// source tile is column tip&0x7F, and ruins use the tile at 320.
						mapTexture.SetPixels (384 * (n % 2) + (192-16) - (int)(bases [n].buildings [n1].posX * 3.84f / 180.0f), 384 * (n / 2) + (192-16) - (int)(bases [n].buildings [n1].posZ * 3.84f / 180.0f), 32, 32, mapTextureFrom.GetPixels ((bases [n].buildings [n1].tip&0x7F) * 32, 0, 32, 32));
					} else { //Развалины
						mapTexture.SetPixels (384 * (n % 2) + (192-16) - (int)(bases [n].buildings [n1].posX * 3.84f / 180.0f), 384 * (n / 2) + (192-16) - (int)(bases [n].buildings [n1].posZ * 3.84f / 180.0f), 32, 32, mapTextureFrom.GetPixels (320, 0, 32, 32));
					}
				}
				for (int n1 = 0; n1 < bases [n].countBuildings2; n1++) {
					if (bases [n].buildings2 [n1].tip == 8) { //Блок
						// Blocks use a 64x64 tile from (256, 0), centred with offset 160.
						mapTexture.SetPixels (384 * (n % 2) + (192-32) - (int)(bases [n].buildings2 [n1].posX * 3.84f / 180.0f), 384 * (n / 2) + (192-32) - (int)(bases [n].buildings2 [n1].posZ * 3.84f / 180.0f), 64, 64, mapTextureFrom.GetPixels (256, 0, 64, 64));
					}
				}
				hiddenBasesIcon [n].SetActive (bases [n].fHidden != 0);
			} else {
				hiddenBasesIcon [n].SetActive (false);
			}
			// Apply is called inside the loop, so the texture is uploaded once per quadrant.
			mapTexture.Apply ();
		}
	}
	//************************
	void hiddenMenuBases()
	{
		// Hides the shared menu root together with the bases panel.
		menu.SetActive (false);
		menuBases.SetActive (false);
	}
	//************************
	void createMenuBattle()
	{
		menu.SetActive (true);
		menuBattle = GameObject.Find ("MenuBattle");
		menuBattleRescue = GameObject.Find ("MenuBattleRescue");
		hiddenMenuBattle ();
	}
	//************************
	void showMenuBattle()
	{
		menuBattle.SetActive (true);
		fonMenu.SetActive (true);
		menu.SetActive (true);
		// The rescue panel follows fRescue each time the battle menu opens.
		menuBattleRescue.SetActive (fRescue);
		stateMenu = 3;
	}
	//************************
	void hiddenMenuBattle()
	{
		menu.SetActive (false);
		menuBattle.SetActive (false);
	}
	//************************
	void createMenuSponsors()
	{
		menu.SetActive (true);
		// Six quantity texts and eleven price texts are found by their numeric suffixes before the
		// panels are hidden.
		for (int n = 0; n < 6; n++)
			budgetCount[n] = GameObject.Find ("MenuBudgetQuantity"+n).GetComponent<Text> ();
		for (int n = 0; n < 11; n++)
			budgetPrice[n] = GameObject.Find ("MenuBudgetPrice"+n).GetComponent<Text> ();
		
		menuSponsors = GameObject.Find ("MenuSponsors");
		menuGetSponsors = GameObject.Find ("MenuGetSponsors");
		menuPaySponsors = GameObject.Find ("MenuPaySponsors");
		hiddenMenuSponsors ();
	}
}
