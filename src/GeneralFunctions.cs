/*
 * Static helpers for game code: conversion between a flat int array and a fixed 7×7 jagged grid,
 * square-ring indexing used by a 45-degree grid rotation, a transpose, platform checks, camera
 * screen/world conversion and rich-text coloring. The grid helpers expect non-empty rectangular
 * jagged arrays, and a 49-element array survives a trip through the array and grid converters.
 */
using UnityEngine;

public static class GeneralFunctions {
    public class Point {
        public int X;
        public int Y;
        public Point(int _x , int _y) {
            this.X = _x;
            this.Y = _y;
        }
    }

    public static void StartLoadingIndicator() {
        Handheld.StartActivityIndicator();
    }

    public static void StopLoadingIndicator() {
        Handheld.StopActivityIndicator();
    }

    public static int[][] ConvertArrayToMatrix(int[] array) {
        // Every cell starts at -1, so a null or short array leaves the remaining cells at -1; more
        // than 49 elements indexes past row 6 and throws.
        int[][] initializedMatrix = new int[7][];

        for (int i = 0; i < 7; i++) {
            initializedMatrix[i] = new int[7];

            for (int j = 0; j < initializedMatrix[i].Length; j++) {
                initializedMatrix[i][j] = -1;
            }
        }

        if (array == null) {
            return initializedMatrix;
        }

        for (int i = 0; i < array.Length; i++) {
            // Fills row by row: index 10 goes to row 10/7 = 1, column 10%7 = 3.
            initializedMatrix[i / 7][i % 7] = array[i];
        }

        return initializedMatrix;
    }

    public static int[] ConvertMatrixToArray(int[][] matrix) {
        // Both dimensions use matrix.Length, so the input is treated as square; a 7×7 grid gives
        // 49 elements.
        int[] result = new int[matrix.Length * matrix.Length];

        int index = 0;
        for (int i = 0; i < matrix.Length; i += 1) {
            for (int j = 0; j < matrix.Length; j++) {
                result[index] = matrix[i][j];
                index = index + 1;
            }
        }

        return result;
    }

    public static bool IsMobile() {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            return true;
        else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
            if (Input.touchCount > 0)
                return true;
        }

        return false;
    }

    public static Vector2 WorldToScreen(Vector3 point3D, Camera _camera) {
        return _camera.WorldToScreenPoint(point3D);
    }

    public static Vector3 ScreenToWorld(Vector2 point2D, Camera _camera) {
        // ScreenToWorldPoint reads z as the distance from the camera, so a camera at z = -10
        // facing +z maps the screen point onto the world plane z = 0.
        Vector3 point3D = new Vector3(point2D.x, point2D.y, -_camera.transform.position.z);
        return _camera.ScreenToWorldPoint(point3D);
    }

    public static string ConvertMatrixToString<T>(T[][] matrix) {
        string result = "\n";

        for (int i = 0; i < matrix.Length; i += 1) {
            for (int j = 0; j < matrix[i].Length; j += 1)
                result = result + " " + matrix[i][j];

            result += '\n';
        }

        return result;
    }

    /// <summary>
    /// Maps a position on the square ring at distance radius to an offset from the center. The ring
    /// has 8*radius cells, walked from (-radius,-radius) along four sides of 2*radius cells: X
    /// rising, Y rising at X=radius, X falling at Y=radius, Y falling at X=-radius. For radius 1,
    /// index 5 leaves 1 after two sides and gives (0,1).
    /// </summary>
    public static Point RoundIndexToPoint(int index, int radius) {
        if (0 == radius)
            return new Point(0, 0);

        Point newMatrixElement = new Point(-radius, -radius);

        // Negative indexes are shifted up by whole laps and large ones wrapped, so -1 at radius 1
        // becomes 7, giving (-1,0).
        for (; index < 0; index += radius * 8);
        index %= radius * 8;

        // After wrapping, index is below 8*radius, so one of the four sides always breaks out of
        // this loop.
        for (int i = radius * 2; ;) {
            if (index < i) {
                newMatrixElement.X += index;
                break;
            }
            else {
                index = index - i;
            }

            if (index < i) {
                newMatrixElement.X = radius;
                newMatrixElement.Y += index;
                break;
            }
            else {
                index = index - i;
            }

            if (index < i) {
                newMatrixElement.X = radius - index;
                newMatrixElement.Y = radius;
                break;
            }
            else {
                index = index - i;
            }

            if (index < i) {
                newMatrixElement.Y = radius - index;
                break;
            }
            else {
                index = index - i;
            }
        }

        return newMatrixElement;
    }

    /// <summary>
    /// Moves each value one eighth of the way around its ring: ring position index is copied to
    /// position index+radius in a square of size max(rows, cols), with both centers at integer
    /// (len-1)/2. At radius 1, (-1,-1) moves to (0,-1). Cells that receive no value keep
    /// default(T).
    /// </summary>
    public static T[][] Rotate45<T>(this T[][] array) {
        int size = Mathf.Max(array.Length, array[0].Length);
        T[][] newArr = new T[size][];
        for (int i = 0; i < size; i++) {
            newArr[i] = new T[size];
        }
        Point newArrayCenter = new Point((newArr.Length - 1) / 2, (newArr[0].Length - 1) / 2);

        Point initialArrayCenter = new Point((array.Length - 1) / 2, (array[0].Length - 1) / 2);
        for (int radius = 0; radius <= (size - 1) / 2; radius++) {
            for (int index = 0; index <= radius * 8; index++) {

                Point initialMatrixElement = RoundIndexToPoint(index, radius);
                Point newMatrixElement = RoundIndexToPoint(index + radius, radius);

                // Source positions outside the input are skipped; the destination stays inside
                // newArr because radius never exceeds its center.
                if (initialArrayCenter.X + initialMatrixElement.X < 0 || initialArrayCenter.Y + initialMatrixElement.Y < 0 || initialArrayCenter.X + initialMatrixElement.X >= array.Length || initialArrayCenter.Y + initialMatrixElement.Y >= array[0].Length) {
                    continue;
                }
                newArr[newArrayCenter.X + newMatrixElement.X][newArrayCenter.Y + newMatrixElement.Y] = array[initialArrayCenter.X + initialMatrixElement.X][initialArrayCenter.Y + initialMatrixElement.Y];

            }
        }
        return newArr;
    }

    /// <summary>
    /// Copies [i][j] to [j][i], so an r×c input becomes c×r; in a 2×3 input, [0][2] lands at
    /// [2][0].
    /// </summary>
    public static T[][] Rotate90<T>(this T[][] array) {
        T[][] newArray = new T[array[0].Length][];
        for (int i = 0; i < newArray.Length; i++) {
            newArray[i] = new T[array.Length];
        }
        for (int i = 0; i < array.Length; i++) {
            for (int j = 0; j < array[0].Length; j++) {

                newArray[j][i] = array[i][j];
            }
        }

        return newArray;
    }

    public static string ColoredText(object initialString, Color color) {
        // Channels are scaled by 255 and truncated, and alpha is dropped: Color(1, 0.5, 0) gives
        // #FF7F00 for the color rich-text tag.
        string hex = string.Format("#{0:X2}{1:X2}{2:X2}", (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255));
        initialString = "<color=" + hex + ">" + initialString + "</color>";
        return initialString.ToString();
    }
}
