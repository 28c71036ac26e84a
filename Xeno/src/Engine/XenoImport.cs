/*
 * Reads a Wavefront OBJ text file into a new mesh node under parent. Positions (scaled by
 * importScale), normals and texture coordinates are gathered into lists. Each triangular face then
 * unrolls its three corners into three new vertices plus one triangle, so faces share no vertices.
 * Every token on a line is tested as a keyword, and the number tokens after a keyword simply match
 * no case. ProcComp parses a single face corner, and GetVec3 reads the three floats that follow a
 * keyword.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using OpenTK;
using Xeno.Module;

namespace Xeno.Core
{
    public class XenoImport
    {
        public static XenoNode ImportObj(string path, string name, XenoNode parent, Vector3 importScale)
        {
            // The node is named name plus "_Root". Both it and its "_Root_Material" material must
            // be new names in their static registries.
            XenoNode newNode = XenoFactory.Node.Mesh(name + "_Root", parent);
            XenoMesh newMesh = newNode.Mesh;

            System.IO.FileStream   myStream  = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.TextReader   myReader  = new System.IO.StreamReader(myStream);

            string[] deli1 = new string[1]; deli1[0] = " ";   // for first split by <SPACE>
            string[] deli2 = new string[1]; deli2[0] = "/";   // for 2nd split by '/'

            List<Vector3> arrVertices = new List<Vector3>();
            List<Vector3> arrNormals  = new List<Vector3>();
            List<Vector3> arrTexCoords = new List<Vector3>();
            
            // Peek returns -1 at the end of the stream, which ends the loop.
            while (myReader.Peek() >= 0)    // read until the end of file
            {
                string sLine = myReader.ReadLine();

                // split line with first delimiter(seperator); runs of spaces and trailing spaces
                // give no empty tokens
                string[] toks = sLine.Split(deli1, StringSplitOptions.RemoveEmptyEntries);
                for (int ii = 0; ii < toks.Length; ++ii)
                {
                    string deco = toks[ii];
                    bool bStop = false;

                    // Keywords are compared in lower case, so "V" and "v" are treated alike.
                    switch (deco.ToLower())
                    {
                        case "mtllib":     // material used
                            // The rest of an mtllib line is ignored, so the library's file name is
                            // never tested as a keyword.
                            bStop = true;
                            break;
                        case "v":          // vertex
                            {
                                Vector3 p = GetVec3(toks, ii);
                                // Only positions are scaled, component by component. Scale (2,2,2)
                                // turns (1,0,3) into (2,0,6); normals stay as read.
                                p.Scale(ref importScale);
                                arrVertices.Add(p);
                            }
                            break;
                        case "vn":         // normal
                            {
                                Vector3 n = GetVec3(toks, ii);
                                arrNormals.Add(n);
                            }
                            break;
                        case "vt":         // texturecoord
                            {
                                float fU = float.Parse(toks[ii + 1], CultureInfo.InvariantCulture);
                                float fV = float.Parse(toks[ii + 2], CultureInfo.InvariantCulture);
                                // Texture coordinates are kept as Vector3 with Z set to 0.
                                arrTexCoords.Add(new Vector3(fU, fV, 0));
                                break;
                            }

                        case "f":          // face index
                            {
                                // The corner tokens after "f" are copied and counted. "f 1/1/1
                                // 2/2/2 3/3/3" gives iTok 3.
                                int iTok=0;   string[] cColDeco = new string[255];
                                for(int ij = (ii+1); ij < toks.Length; ++ij )
                                {
                                    cColDeco[iTok] = toks[ij];
                                    ++iTok;
                                }

                                // Faces with any other corner count, such as quads, add nothing to
                                // the mesh.
                                if (iTok == 3)      // we're processing a triangle
                                {
                                    int iVert = 0, iNorm = 0, iTex = 0;
                                    Vector3 v1, v2, v3, t1, t2, t3, n1, n2, n3;

                                    ProcComp(cColDeco, 0, ref iVert, ref iNorm, ref iTex);
                                    // OBJ indices are 1-based. A corner without a normal or uv
                                    // leaves its index at 0, and takes a zero vector for it.
                                    v1 = arrVertices[iVert - 1]; n1 = iNorm > 0 ? arrNormals[iNorm - 1] : Vector3.Zero; t1 = iTex > 0 ? arrTexCoords[iTex - 1] : Vector3.Zero;

                                    ProcComp(cColDeco, 1, ref iVert, ref iNorm, ref iTex);
                                    v2 = arrVertices[iVert - 1]; n2 = iNorm > 0 ? arrNormals[iNorm - 1] : Vector3.Zero; t2 = iTex > 0 ? arrTexCoords[iTex - 1] : Vector3.Zero;

                                    ProcComp(cColDeco, 2, ref iVert, ref iNorm, ref iTex);
                                    v3 = arrVertices[iVert - 1]; n3 = iNorm > 0 ? arrNormals[iNorm - 1] : Vector3.Zero; t3 = iTex > 0 ? arrTexCoords[iTex - 1] : Vector3.Zero;

                                    // start is the vertex count before this face, so the triangle
                                    // indexes the three vertices just appended. After two faces it
                                    // is 6, giving the triangle (6,7,8).
                                    int start = newMesh.Vertices.Count;
                                    newMesh.AddVertex = new XenoVertex(v1, n1, t1);
                                    newMesh.AddVertex = new XenoVertex(v2, n2, t2);
                                    newMesh.AddVertex = new XenoVertex(v3, n3, t3);

                                    newMesh.AddTri(start, start + 1, start+ 2);
                                }
                                else { }
                            
                            }
                            break;
                    }//switch

                    // After mtllib the remaining tokens of the line are skipped.
                    if (bStop) break;
                } // for(jj)
            }//while()

            myStream.Close();  myReader = null;  myStream = null;  // clean up ..
            return newNode;
        }

        /// <summary>
        /// Parses corner index3 (0 to 2) of a face and overwrites only the indices that the corner
        /// gives.
        /// </summary>
        private static void ProcComp(string[] cCod, int index3, ref int iVert, ref int iNorm, ref int iTex)
        {
            string s = cCod[index3];

            // Splits on '/'; "1//3" yields three parts with an empty middle, which leaves the uv
            // index as it was.
            string[] toks2 = s.Split('/');          // split by '/'

            // A token with more than two slashes matches no case and changes no index.
            switch (toks2.Length)
	        {
		        // For "7/3/5", iVert is 7, iTex 3 and iNorm 5.
		        case 3:       // pos/uv/norm format "469/723/899"
			        iVert = int.Parse(toks2[0]);	iTex  = toks2[1] == "" ? iTex : int.Parse(toks2[1]);   iNorm = int.Parse(toks2[2]);
			        break; 
		        // For "7/3", iVert is 7 and iTex 3, and iNorm keeps its value.
		        case 2:       // pos/uv     format   "469/723"
			        iVert = int.Parse(toks2[0]);	iTex  = int.Parse(toks2[1]);
			        break; 
		        case 1:       // pos        format   "469"
			        iVert = int.Parse(toks2[0]);
			        break;       
	        }//switch
        }

        /// <summary>
        /// Parses one "v/t/n" corner into row ci of co as vertex, texture, normal. Empty parts are
        /// dropped, so fewer than three parts throws.
        /// </summary>
        private static void ProcessSeg(string[] deli2, string seg1, int ci, int[,] co)
        {
            string[] seg2 = seg1.Split(deli2, StringSplitOptions.RemoveEmptyEntries);
            int a = int.Parse(seg2[0]);
            int b = int.Parse(seg2[1]);
            int c = int.Parse(seg2[2]);

            // vertex/texture/normal
            co[ci, 0] = a;
            co[ci, 1] = b;
            co[ci, 2] = c;
        }

        /// <summary>
        /// Reads the three floats after the keyword at position i, with '.' as the decimal point
        /// whatever the culture.
        /// </summary>
        private static Vector3 GetVec3(string[] toks, int i)
        {
            float x = float.Parse(toks[i + 1], CultureInfo.InvariantCulture);
            float y = float.Parse(toks[i + 2], CultureInfo.InvariantCulture);
            float z = float.Parse(toks[i + 3], CultureInfo.InvariantCulture);
            return new Vector3(x, y, z);
        }
    }
}
