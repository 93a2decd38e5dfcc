public enum Direction { left, top, right, bottom }
