using UnityEngine;

//////////////////////////////
public interface IAttacherObject
{
	//////////////////////////////
	void DetachObject( GameObject go );
}
