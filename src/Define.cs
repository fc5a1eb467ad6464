/// <summary>
/// Direction and axis enums; DIR and DIRECTION list their directions in different orders.
/// </summary>
public enum DIR {
	NULL,
    LEFT,
    RIGHT,
	UP,
	DOWN
}
public enum DIRECTION {
	NONE,
	UP,
	DOWN,
	LEFT,
	RIGHT,
	RANDOM
}
public enum AXIS {
	X,
	Y,
    XY
}
