/*
 * Holds map pins in a part-by-part grid of PinFixedGroup cells, but Add and nearAt both work on
 * cell [0,0] alone.
 */
using UnityEngine;

public class PinFixedGroupManager
{
	public PinFixedGroup[,] groups;
	private int part;
	private float maxSize;
	private float areaSize;
	
	public PinFixedGroupManager(int _part, float _maxSize)
	{
		part = _part;
		maxSize = _maxSize;
		areaSize = maxSize/part;
		
		groups = new PinFixedGroup[part,part];

		// With part reset to 1, the loop fills only groups[0,0], so every other cell stays null.
		part = 1;
		for(int i = 0; i < part; i++)
			for(int j = 0; j < part; j++)
				groups[i, j] = new PinFixedGroup();
	}

	private int getPart(float p)
	{
		return 0;
	}

	public void Add(MapPin pin)
	{
		groups[0, 0].lists.Add(pin);
	}

	public MapPin nearAt(Vector3 position, float minDistance)
	{
		return groups[0, 0].nearAt(position, minDistance);
	}

}
