/*
 * Copies FacebookManager.UserName into every child tk2dTextMesh, including inactive ones, checking
 * each frame and committing the meshes only when the name has changed.
 */
using UnityEngine;


public class FacebookProfileName : MonoBehaviour {

    private string m_sUsername;
    private tk2dTextMesh[] m_aTextMeshes;

    private void Start()
    {
        m_aTextMeshes = GetComponentsInChildren<tk2dTextMesh>(true);
    }

    private void Update()
    {
		if( m_aTextMeshes != null && m_sUsername != FacebookManager.UserName ){
			m_sUsername = FacebookManager.UserName;

			for( int i = 0; i < m_aTextMeshes.GetLength(0); i++ ){
				m_aTextMeshes[i].text = m_sUsername;
				m_aTextMeshes[i].Commit();
	     	}
		}
    }

}
