using UnityEngine;
public class CamPerspective : MonoBehaviour	//controle caméra perspective
{
    void Start ()
    {        
    }
    
    void Update ()
    {
		zoom ();
		rotation ();
	}
    
    private void zoom ()
	{
			zoomClavier ();
			zoomSouris ();
	}

	private void zoomSouris ()
	{
		if(Input.GetAxis ("Mouse ScrollWheel")<0){ //mouse scrool pour zoomer et dezommer
			// The wheel zooms at 45 units per second, the keys at 15.
			moveZ(this.transform.localPosition.z - 45 * Time.deltaTime);
		}
		else if(Input.GetAxis ("Mouse ScrollWheel")>0){
			moveZ(this.transform.localPosition.z + 45 * Time.deltaTime);
		}

	}
	
	private void zoomClavier ()
	{
			if(Input.GetKey("q")){			//on rehausse le verre avec les touches q pour
					moveZ(this.transform.localPosition.z + 15 * Time.deltaTime);
					}
			if(Input.GetKey("a")){
					moveZ(this.transform.localPosition.z - 15 * Time.deltaTime); //on descend le verre avec touche a
			}	
	}

	private void rotation(){
		rotationClavier ();
	}

	private void rotationClavier (){
				if(Input.GetKey("w")){ 
					// Rotates about the local z axis at 25 degrees per second.
					this.transform.Rotate(0,0,25 * Time.deltaTime);
				}
		
				if(Input.GetKey("e")){
					this.transform.Rotate(0,0,25 * Time.deltaTime*-1f);

				}
	}
	
	private void moveZ(float positionZ){
	// Moves that would put z outside -100 to -1 are dropped, not clamped, so a large step can stop
	// short of a limit.
	if(positionZ*-1f>=1 && positionZ*-1f<=100){
		this.transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y, positionZ);
	}
	}
	
}
