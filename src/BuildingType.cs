// The buildings of a progression; RoomManager loads each as the Building asset "Buildings/<name>".
public enum BuildingType { House, Apartment, Office, Museum, Supermarket }
