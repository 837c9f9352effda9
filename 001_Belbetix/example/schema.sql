-- The example's database, loaded by start.sh on every start: two tables joined by a foreign key.
DROP DATABASE IF EXISTS belbetix_example;
CREATE DATABASE belbetix_example CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'belbetix'@'127.0.0.1' IDENTIFIED BY 'belbetix';
GRANT ALL ON belbetix_example.* TO 'belbetix'@'127.0.0.1';
USE belbetix_example;

CREATE TABLE categories (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(50) NOT NULL
);

CREATE TABLE products (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(100) NOT NULL UNIQUE,
    price DECIMAL(10,2) NOT NULL,
    released DATE NULL,
    in_stock TINYINT(1) NOT NULL DEFAULT 1,
    category_id INT NOT NULL,
    CONSTRAINT fk_products_category FOREIGN KEY (category_id) REFERENCES categories (id)
);

INSERT INTO categories (name) VALUES ('Books'), ('Music'), ('Games');
INSERT INTO products (name, price, released, in_stock, category_id) VALUES
    ('Road Atlas', 12.50, '2019-03-01', 1, 1),
    ('Garden Songs', 9.99, '2021-06-15', 0, 2),
    ('Chess Set', 30.00, NULL, 1, 3),
    ('Children''s Stories', 7.25, '2018-11-20', 1, 1);
